// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class DeviceAccessPointItemT
    {
        public string ID { get; set; }

        public IEnumerable<UseableModulesTModuleItemRef> UseableModules { get; set; }

        public ModuleInfoT ModuleInfo { get; set; }

        public string ModuleIdentNumber { get; set; }

        public string FixedInSlots { get; set; }

        public BuiltInSubmoduleItemT[] VirtualSubmoduleList { get; set; }

        public string PhysicalSlots { get; set; }

        public object ObjectUUID_LocalIndex { get; set; }

        public uint MinDeviceInterval { get; set; }

        public IIOConfigData IOConfigData { get; set; }

        public object IOXS_Required { get; set; }

        public object MultipleWriteSupported { get; set; }

        public string DNS_CompatibleName { get; set; }

        public IEnumerable<UseableSubmodulesTSubmoduleItemRef> UseableSubmodules { get; set; }

        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public ISystemDefinedSubmoduleList SystemDefinedSubmoduleList { get; set; }

        public IApplicationRelations ApplicationRelations { get; set; }
    }
}
