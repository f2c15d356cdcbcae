// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class BuiltInSubmoduleItemT : SubmoduleItemBaseT
    {
        public SubmoduleItemBaseTIOData IOData { get; set; }

        public string ID { get; set; }

        public bool PROFIsafeSupported { get; set; }
        public string FixedInSubslots { get; set; }
    }
}
