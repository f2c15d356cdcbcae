// Stand-in for the platform's communication settings of a device: the gateway that the device is
// reached through (none, Guid.Empty, until one is set), its address there (none until set) and its node name; kept
// with the device when it is stored and copied.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{6f1c2d3e-8a4b-4c5d-9e6f-0a1b2c3d4e5f}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceCommunicationSettings : GenericObject2, ICommunicationSettings2
    {
        [DefaultSerialization("Gateway")]
        public Guid _guidGateway;
        [DefaultSerialization("Name")]
        public string _stName = string.Empty;
        [DefaultSerialization("SecureOnlineMode")]
        public bool _bSecureOnlineMode;

        private PELTELOR.ElreVia.Core.Online.IDeviceAddress _address;

        [DefaultSerialization("Address")]
        private string AddressText
        {
            get { return _address == null ? null : _address.ToString(); }
            set { _address = value == null ? null : new DeviceAddress(value); }
        }

        public PELTELOR.ElreVia.Core.Online.IDeviceAddress Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public Guid Gateway
        {
            get { return _guidGateway; }
            set { _guidGateway = value; }
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value ?? string.Empty; }
        }

        public bool SecureOnlineMode
        {
            get { return _bSecureOnlineMode; }
            set { _bSecureOnlineMode = value; }
        }
    }
}
