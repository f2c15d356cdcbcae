// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector10 : IConnector9
    {
        IHostParameterSet HostParameterSet { get; }

        IDriverInfo DriverInfo { get; }

        object GetDeviceObject();
    }
}
