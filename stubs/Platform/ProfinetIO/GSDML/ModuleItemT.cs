// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ModuleItemT
    {
        public string ID { get; set; }

        public System.Collections.Generic.IEnumerable<UseableSubmodulesTSubmoduleItemRef> UseableSubmodules { get; set; }

        public string ModuleIdentNumber { get; set; }

        public ModuleInfoT ModuleInfo { get; set; }

        public System.Collections.Generic.IEnumerable<BuiltInSubmoduleItemT> VirtualSubmoduleList { get; set; }

        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public string PhysicalSubslots { get; set; }

        public System.Collections.IEnumerable SystemDefinedSubmoduleList { get; set; }
    }
}
