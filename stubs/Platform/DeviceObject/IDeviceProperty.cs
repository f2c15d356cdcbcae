// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceProperty
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
    }
}
