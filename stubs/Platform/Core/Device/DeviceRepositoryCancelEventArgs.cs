// Stand-in for the platform (declared from what its callers use): a device description about to be
// installed, updated or removed; a handler cancels by setting Exception.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceRepositoryCancelEventArgs : EventArgs
    {
        public DeviceRepositoryCancelEventArgs(IRepositorySource src, IDeviceIdentification devId)
        {
            Source = src;
            DeviceIdentification = devId;
        }

        public IRepositorySource Source { get; private set; }

        public IDeviceIdentification DeviceIdentification { get; private set; }

        public Exception Exception { get; set; }
    }
}
