/*
 * Pairs a control with a method that receives the current online state.
 */
using System.Windows.Forms;

namespace CodeBaseUI.OnlineMode
{
    public interface IOnlineControlHandler
    {
        Control Control { get; }

        void UpdateOnlineMode( bool isOnline );
    }
}
