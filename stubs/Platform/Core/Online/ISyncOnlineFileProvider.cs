// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider
    {
        void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication);

        IList<ISyncOnlineFile> UpdateFileInformation(Guid deviceObjectGuid);

        bool IsUpToDate(Guid deviceObjectGuid);

        bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing);
        FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag);
    }
}
