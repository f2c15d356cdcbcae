// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice
    {
        bool IsConnected { get; }

        event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        event AfterDeviceLoginEventHandler AfterDeviceLogin;

        int SessionId { get; }

        event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        IServiceReader ExecuteService(IServiceWriter service);

        ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        void Disconnect();

        void Connect();

        IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state);

        IServiceReader EndExecuteService(IAsyncResult asyncResult);

        void DeleteApplication(string applicationName);

        string[] ReadApplicationList();
    }
}
