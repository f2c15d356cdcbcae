// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IBackupAndRestoreService
    {
        Control Control { get; }

        void Shutdown();

        void Invoke(IOnlineDevice11 dev, bool arg1);
    }
}
