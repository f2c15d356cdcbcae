// Stand-in for the platform's ISyncOnlineFileManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider> SyncOnlineFileProvider { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.ISyncOnlineFile> GetSyncFileInformation(System.Guid guidDeviceObject);

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.ISyncOnlineFile> GetSyncFileInformation(System.Guid guidDeviceObject, bool bShowAllSyncFiles);

        void DownloadSyncFiles(PELTELOR.ElreVia.Core.Online.IOnlineDevice10 onlineDevice, System.Guid guidApplication, PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider specificProvider);

        void DownloadSyncFiles(PELTELOR.ElreVia.Core.Online.IOnlineDevice10 onlineDevice, System.Guid guidApplication, PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider specificProvider, object tag);

        void DownloadSyncFiles(PELTELOR.ElreVia.Core.Online.IOnlineDevice10 onlineDevice, System.Guid guidApplication, PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider specificProvider, object tag, bool bIsOnlineChange);
    }
}
