// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice2 : PELTELOR.ElreVia.Core.Online.IOnlineDevice
    {
        bool IsConnected { get; }

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        PELTELOR.ElreVia.Core.Online.IServiceReader EndExecuteService(System.IAsyncResult result);

        System.IAsyncResult BeginExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service, System.AsyncCallback callback, object state);

        void GetServiceStatus(System.IAsyncResult downloadAsyncResult, out int usStatus, out byte bType, out int usProgress, out int usMaxProgress);

        PELTELOR.ElreVia.Core.IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName);
    }
}
