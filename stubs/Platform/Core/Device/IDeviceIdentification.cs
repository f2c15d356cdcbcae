// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceIdentification : PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo
    {
        string Id { get; }

        int Type { get; }

        string Version { get; }
    }
}
