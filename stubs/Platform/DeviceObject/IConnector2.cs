// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector2 : PELTELOR.ElreVia.DeviceObject.IConnector
    {
        PELTELOR.ElreVia.DeviceObject.IDriverInfo DriverInfo { get; }

        int ModuleType { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSet HostParameterSet { get; }

        bool IsExplicit { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject();
    }
}
