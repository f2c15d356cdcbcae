// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class DeviceAccessPointItemT
    {
        public string ID { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.UseableModulesTModuleItemRef> UseableModules { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleInfoT ModuleInfo { get; set; }

        public string ModuleIdentNumber { get; set; }

        public string FixedInSlots { get; set; }

        public PELTELOR.ElreVia.DeviceObject.BuiltInSubmoduleItemT[] VirtualSubmoduleList { get; set; }

        public string PhysicalSlots { get; set; }

        public object ObjectUUID_LocalIndex { get; set; }

        public uint MinDeviceInterval { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IIOConfigData IOConfigData { get; set; }

        public object IOXS_Required { get; set; }

        public object MultipleWriteSupported { get; set; }

        public string DNS_CompatibleName { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.UseableSubmodulesTSubmoduleItemRef> UseableSubmodules { get; set; }

        public PELTELOR.ElreVia.DeviceObject.GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ISystemDefinedSubmoduleList SystemDefinedSubmoduleList { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IApplicationRelations ApplicationRelations { get; set; }
    }
}
