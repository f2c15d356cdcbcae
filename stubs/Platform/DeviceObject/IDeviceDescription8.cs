// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescription8 : PELTELOR.ElreVia.DeviceObject.IDeviceDescription7
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] DependentDevices { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] MatchingLogicalDevices { get; }
    }
}
