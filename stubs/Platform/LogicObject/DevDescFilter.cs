// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LogicObject
{
    public class DevDescFilter
    {
        public static PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceObject.IDeviceDescription> EthercatSlaves { get; set; }
    }
}
