// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IBackupAndRestoreService
    {
        System.Windows.Forms.Control Control { get; }

        void Shutdown();

        void Invoke(PELTELOR.ElreVia.Core.Online.IOnlineDevice11 dev, bool arg1);
    }
}
