// Stand-in for the platform's device object: the identification of a device description, its
// type, id and version.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceIdentificationData : IDeviceIdentification
    {
        public DeviceIdentificationData(int nType, string stId, string stVersion)
        {
            Type = nType;
            Id = stId ?? string.Empty;
            Version = stVersion ?? string.Empty;
        }

        public int Type { get; private set; }

        public string Id { get; private set; }

        public string Version { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as IDeviceIdentification;
            return other != null && other.Type == Type && other.Id == Id && other.Version == Version;
        }

        public override int GetHashCode()
        {
            return Type ^ Id.GetHashCode() ^ Version.GetHashCode();
        }

        public override string ToString()
        {
            return Type + " " + Id + " " + Version;
        }
    }
}
