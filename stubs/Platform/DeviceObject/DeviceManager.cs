// Stand-in for the platform's device manager (of the device object plug-in, which this repo holds
// only a sliver of): the system instance for IDeviceManager. No device objects are built here, so it
// knows no devices; its events are never raised.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
    public class DeviceManager : IDeviceManager
    {
        public event DeviceCancelEventHandler DeviceUpdating;

        public event DeviceEventHandler DeviceUpdated;

        public event EventHandler<DeviceCancelEventArgs> DevicePlugging;

        public event DeviceEventHandler DevicePlugged;

        public IDeviceManagerInfo CreateInfo(IDeviceObject device)
        {
            return null;
        }

        public IDeviceManagerInfo CreateInfo(int projectHandle, Guid slaveGuid)
        {
            return null;
        }

        public IDeviceManagerInfo GetParent(IConnector slaveConn)
        {
            return null;
        }

        public IList<IDeviceManagerInfo> GetChildDevices(IConnector masterCon)
        {
            return new List<IDeviceManagerInfo>();
        }

        public IDeviceManagerBuffer CreateDeviceBuffer(object checkIsPNSlaveDevice)
        {
            return null;
        }
    }
}
