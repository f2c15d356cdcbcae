// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceAddressChangingEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public object DeviceAddress { get; set; }
    }
}
