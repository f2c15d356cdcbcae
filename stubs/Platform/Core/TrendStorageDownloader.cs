// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;

namespace PELTELOR.ElreVia.Core
{
    public class TrendStorageDownloader
    {
        public TrendStorageDownloader(string arg0, bool arg1, IDeviceObject5 deviceObject)
        {
        }
        public ICollection<ITrendStorageDownload> CollectDownloads(TrendRecordingManagerObject trendRecordingManager, int iActiveProjectHandle, Guid guidApplication)
        {
            throw new NotImplementedException();
        }
    }
}
