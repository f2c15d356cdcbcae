// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    public class ModularDeviceManager
    {
        public static PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }
    }
}
