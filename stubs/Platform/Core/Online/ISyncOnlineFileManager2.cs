// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager2 : PELTELOR.ElreVia.Core.Online.ISyncOnlineFileManager
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.ISyncOnlineFile> GetSyncFileInformation(System.Guid guidDeviceObject, bool bShowAllSyncFiles);
    }
}
