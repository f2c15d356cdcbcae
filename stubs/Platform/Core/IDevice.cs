// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDevice
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
    }
}
