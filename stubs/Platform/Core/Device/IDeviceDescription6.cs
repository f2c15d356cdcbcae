// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceDescription6 : PELTELOR.ElreVia.DeviceObject.IDeviceDescription5
    {
        PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo { get; }
    }
}
