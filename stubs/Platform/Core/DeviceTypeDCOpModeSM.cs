// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpModeSM
    {
        public IEnumerable<DeviceTypeDCOpModeSMPdo> Pdo { get; set; }

        public int No { get; set; }
    }
}
