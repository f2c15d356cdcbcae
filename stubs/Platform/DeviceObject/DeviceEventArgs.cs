// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public IDeviceIdentification DeviceIdentification { get; set; }
    }
}
