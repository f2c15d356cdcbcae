// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceDescription9 : PELTELOR.ElreVia.DeviceObject.IDeviceDescription8
    {
    }
}
