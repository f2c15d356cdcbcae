// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice17 : PELTELOR.ElreVia.Core.Online.IOnlineDevice16
    {
        System.Version RuntimeSystemVersion { get; }

        bool IsConnected { get; }

        void SharedDisconnect(object login);

        void Wink();

        void SharedConnect(object login);

        bool SendFileDownloadNotificationService(string stApplicationName, PELTELOR.ElreVia.Core.FileDownloadNotificationMode mode);
    }
}
