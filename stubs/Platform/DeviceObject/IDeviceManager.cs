// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceManager
    {
        event PELTELOR.ElreVia.Core.Components.DeviceCancelEventHandler DeviceUpdating;

        event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler DeviceUpdated;

        event System.EventHandler<PELTELOR.ElreVia.Core.Components.DeviceCancelEventArgs> DevicePlugging;

        event System.EventHandler<PELTELOR.ElreVia.DeviceObject.DeviceEventArgs> DevicePlugged;

        PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo CreateInfo(PELTELOR.ElreVia.DeviceObject.IDeviceObject device);

        PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo GetParent(PELTELOR.ElreVia.DeviceObject.IConnector slaveConn);

        PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo CreateInfo(int projectHandle, System.Guid slaveGuid);

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> GetChildDevices(PELTELOR.ElreVia.DeviceObject.IConnector masterCon);

        PELTELOR.ElreVia.Core.Objects.IDeviceManagerBuffer CreateDeviceBuffer(object checkIsPNSlaveDevice);
    }
}
