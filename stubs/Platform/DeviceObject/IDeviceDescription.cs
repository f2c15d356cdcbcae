// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescription
    {
        IDeviceInfo DeviceInfo { get; }

        IDeviceIdentification DeviceIdentification { get; }

        bool HideInCatalogue { get; }

        IConnectorCollection Connectors { get; }

        bool AllowTopLevel { get; }
    }
}
