// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileProvider3 : PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider2
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.ISyncOnlineFile> GetSyncFilesFast(object deviceObjectGuid, System.Guid guidApplication, PELTELOR.ElreVia.Core.Online.SyncOnlineFileTiming timing, bool bIsOnlineChange);
    }
}
