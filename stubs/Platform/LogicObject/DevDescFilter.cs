// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LogicObject
{
    public class DevDescFilter
    {
        public static LList<IDeviceDescription> EthercatSlaves { get; set; }
    }
}
