// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice2 : IOnlineDevice
    {
        bool IsConnected { get; }

        IServiceReader ExecuteService(IServiceWriter service);

        ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        IServiceReader EndExecuteService(IAsyncResult result);

        IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state);

        void GetServiceStatus(IAsyncResult downloadAsyncResult, out int usStatus, out byte bType, out int usProgress, out int usMaxProgress);

        IFileDownload CreateFileDownload(Stream file, string stTargetFileName);
    }
}
