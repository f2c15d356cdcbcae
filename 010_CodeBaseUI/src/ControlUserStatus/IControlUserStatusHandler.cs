/*
 * Contract used by ControlUserStatusManager: it assigns SaveControlStatus and later passes the
 * control's stored subkey to Restore.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;

namespace CodeBaseUI.ControlUserStatus
{
    public interface IControlUserStatusHandler
    {
        Control Control { get; }

        SaveOptionCallback SaveControlStatus { get; set; }

        void Restore( IOptionKey controlSubKey );
    }

    public delegate void SaveOptionCallback( Control control, string name, object value );
}
