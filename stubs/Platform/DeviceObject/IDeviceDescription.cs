// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescription
    {
        PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }

        bool HideInCatalogue { get; }

        PELTELOR.ElreVia.DeviceObject.IConnectorCollection Connectors { get; }

        bool AllowTopLevel { get; }
    }
}
