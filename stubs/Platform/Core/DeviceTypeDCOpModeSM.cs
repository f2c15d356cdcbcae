// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpModeSM
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DeviceTypeDCOpModeSMPdo> Pdo { get; set; }

        public int No { get; set; }
    }
}
