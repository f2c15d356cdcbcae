// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceProperty
    {
        IDeviceIdentification DeviceIdentification { get; }
    }
}
