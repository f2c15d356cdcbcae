// Stand-in for the platform's device object: the identification of a module of a device
// description (its DeviceIdentification with a ModuleId).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ModuleIdentificationData : DeviceIdentificationData, IModuleIdentification
    {
        public ModuleIdentificationData(int nType, string stId, string stVersion, string stModuleId)
            : base(nType, stId, stVersion)
        {
            ModuleId = stModuleId;
        }

        public string ModuleId { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as IModuleIdentification;
            return other != null && base.Equals(obj) && other.ModuleId == ModuleId;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ ModuleId.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString() + " " + ModuleId;
        }
    }
}
