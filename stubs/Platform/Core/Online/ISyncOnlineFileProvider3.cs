// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider3 : ISyncOnlineFileProvider2
    {
        IList<ISyncOnlineFile> GetSyncFilesFast(object deviceObjectGuid, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange);
    }
}
