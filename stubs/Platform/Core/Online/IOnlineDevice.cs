// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice
    {
        bool IsConnected { get; }

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler AfterDeviceLogout;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLoginEventHandler AfterDeviceLogin;

        int SessionId { get; }

        event PELTELOR.ElreVia.Core.BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        event PELTELOR.ElreVia.Core.BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        void Disconnect();

        void Connect();

        System.IAsyncResult BeginExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service, System.AsyncCallback callback, object state);

        PELTELOR.ElreVia.Core.Online.IServiceReader EndExecuteService(System.IAsyncResult asyncResult);

        void DeleteApplication(string applicationName);

        string[] ReadApplicationList();
    }
}
