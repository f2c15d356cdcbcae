// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject2 : PELTELOR.ElreVia.DeviceObject.IDeviceObject
    {
        PELTELOR.ElreVia.DeviceObject.IDriverInfo DriverInfo { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IConnector7> Connectors { get; }
    }
}
