// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the access points, modules, submodules, value lists, diagnoses, graphics, categories and texts.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ApplicationProcessT
    {
        [XmlArray("DeviceAccessPointList")]
        [XmlArrayItem("DeviceAccessPointItem")]
        public DeviceAccessPointItemT[] DeviceAccessPointList { get; set; }

        [XmlArray("ModuleList")]
        [XmlArrayItem("ModuleItem")]
        public ModuleItemT[] ModuleList { get; set; }

        [XmlArray("SubmoduleList")]
        [XmlArrayItem("SubmoduleItem", typeof(SubmoduleItemT))]
        [XmlArrayItem("PortSubmoduleItem", typeof(PortSubmoduleItemT))]
        public ObjectT[] SubmoduleList { get; set; }

        [XmlArray("ValueList")]
        [XmlArrayItem("ValueItem")]
        public ValueItemT[] ValueList { get; set; }

        [XmlArray("ChannelDiagList")]
        [XmlArrayItem("ChannelDiagItem", typeof(ChannelDiagItemT))]
        [XmlArrayItem("ProfileChannelDiagItem", typeof(ProfileChannelDiagItemT))]
        public object[] ChannelDiagList { get; set; }

        [XmlArray("UnitDiagTypeList")]
        [XmlArrayItem("UnitDiagTypeItem", typeof(UnitDiagTypeItemT))]
        [XmlArrayItem("ProfileUnitDiagTypeItem", typeof(ProfileUnitDiagTypeItemT))]
        public object[] UnitDiagTypeList { get; set; }

        [XmlArray("GraphicsList")]
        [XmlArrayItem("GraphicItem")]
        public GraphicItemT[] GraphicsList { get; set; }

        [XmlArray("CategoryList")]
        [XmlArrayItem("CategoryItem")]
        public CategoryItemT[] CategoryList { get; set; }

        [XmlElement("ExternalTextList")]
        public ApplicationProcessTExternalTextList ExternalTextList { get; set; }
    }
}
