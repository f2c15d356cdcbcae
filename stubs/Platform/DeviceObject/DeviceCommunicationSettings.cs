// Stand-in for the platform's communication settings of a device: the gateway that the device is
// reached through (none, Guid.Empty, until one is set) and its address there.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceCommunicationSettings : ICommunicationSettings
    {
        public PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; set; }

        public Guid Gateway { get; set; }
    }
}
