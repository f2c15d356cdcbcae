// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice2 : IOnlineDevice
    {

        void GetServiceStatus(IAsyncResult downloadAsyncResult, out int usStatus, out byte bType, out int usProgress, out int usMaxProgress);

        IFileDownload CreateFileDownload(Stream file, string stTargetFileName);
    }
}
