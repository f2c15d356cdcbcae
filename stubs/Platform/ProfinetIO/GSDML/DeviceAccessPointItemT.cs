// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a device access point (the head module of a device).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class DeviceAccessPointItemT : ObjectT
    {
        [XmlElement("ModuleInfo")]
        public ModuleInfoT ModuleInfo { get; set; }

        [XmlElement("IOConfigData")]
        public IOConfigDataT IOConfigData { get; set; }

        [XmlArray("UseableModules")]
        [XmlArrayItem("ModuleItemRef")]
        public UseableModulesTModuleItemRef[] UseableModules { get; set; }

        [XmlArray("VirtualSubmoduleList")]
        [XmlArrayItem("VirtualSubmoduleItem")]
        public BuiltInSubmoduleItemT[] VirtualSubmoduleList { get; set; }

        [XmlElement("SystemDefinedSubmoduleList")]
        public SystemDefinedSubmoduleListT SystemDefinedSubmoduleList { get; set; }

        [XmlArray("UseableSubmodules")]
        [XmlArrayItem("SubmoduleItemRef")]
        public UseableSubmodulesTSubmoduleItemRef[] UseableSubmodules { get; set; }

        [XmlArray("Graphics")]
        [XmlArrayItem("GraphicItemRef")]
        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        [XmlElement("ApplicationRelations")]
        public ApplicationRelationsObsoleteT ApplicationRelations { get; set; }

        [XmlAttribute("PhysicalSlots")]
        public string PhysicalSlots { get; set; }

        [XmlAttribute("ModuleIdentNumber")]
        public string ModuleIdentNumber { get; set; }

        [XmlAttribute("MinDeviceInterval")]
        public uint MinDeviceInterval { get; set; }

        [XmlAttribute("DNS_CompatibleName")]
        public string DNS_CompatibleName { get; set; }

        [XmlAttribute("FixedInSlots")]
        public string FixedInSlots { get; set; }

        [XmlAttribute("ObjectUUID_LocalIndex")]
        public ushort ObjectUUID_LocalIndex { get; set; }

        [XmlAttribute("IOXS_Required")]
        public bool IOXS_Required { get; set; } = true;

        [XmlAttribute("MultipleWriteSupported")]
        public bool MultipleWriteSupported { get; set; }
    }
}
