// Stand-in for the platform (declared from what its callers use): a device description that was
// installed, updated or removed in a device repository source.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceRepositoryEventArgs : EventArgs
    {
        public DeviceRepositoryEventArgs(IRepositorySource src, IDeviceIdentification devId)
        {
            Source = src;
            DeviceIdentification = devId;
        }

        public IRepositorySource Source { get; private set; }

        public IDeviceIdentification DeviceIdentification { get; private set; }
    }
}
