// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ModuleItemT
    {
        public string ID { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.UseableSubmodulesTSubmoduleItemRef> UseableSubmodules { get; set; }

        public string ModuleIdentNumber { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleInfoT ModuleInfo { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.BuiltInSubmoduleItemT> VirtualSubmoduleList { get; set; }

        public PELTELOR.ElreVia.DeviceObject.GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public string PhysicalSubslots { get; set; }

        public System.Collections.IEnumerable SystemDefinedSubmoduleList { get; set; }
    }
}
