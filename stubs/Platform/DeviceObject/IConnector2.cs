// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector2 : IConnector
    {
        IDriverInfo DriverInfo { get; }

        int ModuleType { get; }

        IParameterSet HostParameterSet { get; }

        bool IsExplicit { get; }

        IDeviceObject GetDeviceObject();
    }
}
