// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TrendStorageDownloader
    {
        public TrendStorageDownloader(string arg0, bool arg1, PELTELOR.ElreVia.DeviceObject.IDeviceObject5 deviceObject)
        {
        }
        public System.Collections.Generic.ICollection<PELTELOR.ElreVia.TrendRecordingObjects.Download.ITrendStorageDownload> CollectDownloads(PELTELOR.ElreVia.Core.Objects.TrendRecordingManagerObject trendRecordingManager, int iActiveProjectHandle, System.Guid guidApplication)
        {
            throw new System.NotImplementedException();
        }
    }
}
