// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a module.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ModuleItemT : ObjectT
    {
        [XmlElement("ModuleInfo")]
        public ModuleInfoT ModuleInfo { get; set; }

        [XmlArray("UseableSubmodules")]
        [XmlArrayItem("SubmoduleItemRef")]
        public UseableSubmodulesTSubmoduleItemRef[] UseableSubmodules { get; set; }

        [XmlArray("VirtualSubmoduleList")]
        [XmlArrayItem("VirtualSubmoduleItem")]
        public BuiltInSubmoduleItemT[] VirtualSubmoduleList { get; set; }

        [XmlArray("SystemDefinedSubmoduleList")]
        [XmlArrayItem("PortSubmoduleItem")]
        public BuiltInPortSubmoduleItemT[] SystemDefinedSubmoduleList { get; set; }

        [XmlArray("Graphics")]
        [XmlArrayItem("GraphicItemRef")]
        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        [XmlAttribute("ModuleIdentNumber")]
        public string ModuleIdentNumber { get; set; }

        [XmlAttribute("PhysicalSubslots")]
        public string PhysicalSubslots { get; set; }
    }
}
