// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class DownloadManager
    {
        public static PELTELOR.ElreVia.DeviceObject.IInstance Instance()
        {
            throw new NotImplementedException();
        }
    }
}
