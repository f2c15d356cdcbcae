// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnector3 : PELTELOR.ElreVia.DeviceObject.IConnector2
    {
        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetHost();
    }
}
