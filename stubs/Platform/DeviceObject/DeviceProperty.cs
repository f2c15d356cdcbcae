// Stand-in for the platform's device object: the property a device's meta-object holds, its
// identification, so that a device can be told from its stub without loading it.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{5e2d9c41-b7a3-4f16-8d0e-93c1a6b2f4e8}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceProperty : GenericObject2, IObjectProperty, IDeviceProperty
    {
        [DefaultSerialization("Type")]
        public int _nType;
        [DefaultSerialization("Id")]
        public string _stId = string.Empty;
        [DefaultSerialization("Version")]
        public string _stVersion = string.Empty;

        public DeviceProperty()
        {
        }

        public DeviceProperty(IDeviceIdentification identification)
        {
            _nType = identification.Type;
            _stId = identification.Id;
            _stVersion = identification.Version;
        }

        public IDeviceIdentification DeviceIdentification
        {
            get { return new DeviceIdentificationData(_nType, _stId, _stVersion); }
        }
    }
}
