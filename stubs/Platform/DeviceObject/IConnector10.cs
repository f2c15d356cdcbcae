// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector10 : PELTELOR.ElreVia.DeviceObject.IConnector9
    {
        PELTELOR.ElreVia.DeviceObject.IHostParameterSet HostParameterSet { get; }

        PELTELOR.ElreVia.DeviceObject.IDriverInfo DriverInfo { get; }

        object GetDeviceObject();
    }
}
