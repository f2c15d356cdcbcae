// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager2 : ISyncOnlineFileManager
    {
        IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject, bool bShowAllSyncFiles);
    }
}
