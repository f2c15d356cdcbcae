// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescription8 : IDeviceDescription7
    {
        IDeviceIdentification[] DependentDevices { get; }

        IDeviceIdentification[] MatchingLogicalDevices { get; }
    }
}
