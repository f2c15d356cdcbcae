// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice3 : PELTELOR.ElreVia.Core.Online.IOnlineDevice2
    {
        bool IsConnected { get; }

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler AfterDeviceLogout;

        PELTELOR.ElreVia.Core.Online.IServiceReader EndExecuteService(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service, System.AsyncCallback callback, object state);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service);

        void SharedDisconnect(object ConnectObject);

        PELTELOR.ElreVia.Core.Online.ILoggerServiceHandler CreateLoggerServiceHandler();

        void SharedConnect(object ConnectObject);

        PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService CreateDirFunctionService();

        void Connect();

        PELTELOR.ElreVia.Core.IFileUpload CreateFileUpload(System.IO.Stream file, string stRuntimetFileName);

        PELTELOR.ElreVia.Core.IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName);

        void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification ident);
    }
}
