// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider2 : ISyncOnlineFileProvider
    {
        bool IsVisible { get; }

        bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange);
        Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag);
    }
}
