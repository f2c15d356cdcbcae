// Stand-in for the platform's device manager: the devices of the primary project that a
// predicate picks, looked up when asked.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceManagerBuffer : IDeviceManagerBuffer
    {
        private readonly DeviceManager _manager;
        private readonly Func<IDeviceManagerInfo, bool> _isDevice;

        public DeviceManagerBuffer(DeviceManager manager, Func<IDeviceManagerInfo, bool> isDevice)
        {
            _manager = manager;
            _isDevice = isDevice;
        }

        public IList<Guid> DeviceGuids
        {
            get { return _manager.GetDevices().Where(info => info != null && _isDevice(info)).Select(info => info.ObjectGuid).ToList(); }
        }
    }
}
