// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceManager
    {
        event DeviceCancelEventHandler DeviceUpdating;

        event DeviceEventHandler DeviceUpdated;

        event EventHandler<DeviceCancelEventArgs> DevicePlugging;

        event DeviceEventHandler DevicePlugged;

        IDeviceManagerInfo CreateInfo(IDeviceObject device);

        IDeviceManagerInfo CreateInfo(IObject obj);

        IDeviceManagerInfo GetParent(IConnector slaveConn);

        IDeviceManagerInfo CreateInfo(int projectHandle, Guid slaveGuid);

        IList<IDeviceManagerInfo> GetChildDevices(IConnector masterCon);

        IDeviceManagerBuffer CreateDeviceBuffer(object checkIsPNSlaveDevice);
    }
}
