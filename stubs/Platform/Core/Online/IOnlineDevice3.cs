// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice3 : IOnlineDevice2
    {
        bool IsConnected { get; }

        event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        IServiceReader EndExecuteService(IAsyncResult asyncResult);

        IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state);

        ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        IServiceReader ExecuteService(IServiceWriter service);

        void SharedDisconnect(object ConnectObject);

        ILoggerServiceHandler CreateLoggerServiceHandler();

        void SharedConnect(object ConnectObject);

        IDirectoryFunctionService CreateDirFunctionService();

        void Connect();

        IFileUpload CreateFileUpload(Stream file, string stRuntimetFileName);

        IFileDownload CreateFileDownload(Stream file, string stTargetFileName);

        void SetDeviceIdentification(IDeviceIdentification ident);
    }
}
