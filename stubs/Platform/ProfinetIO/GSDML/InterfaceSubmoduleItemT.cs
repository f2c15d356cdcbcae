// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the interface submodule of an access point.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class InterfaceSubmoduleItemT : ObjectT
    {
        [XmlArray("RecordDataList")]
        [XmlArrayItem("ParameterRecordDataItem")]
        public ParameterRecordDataT[] RecordDataList { get; set; }

        [XmlElement("ApplicationRelations")]
        public ApplicationRelationsT ApplicationRelations { get; set; }

        [XmlAttribute("SubmoduleIdentNumber")]
        public string SubmoduleIdentNumber { get; set; }

        [XmlAttribute("SubslotNumber")]
        public ushort SubslotNumber { get; set; }

        [XmlAttribute("TextId")]
        public string TextId { get; set; }

        [XmlAttribute("SupportedRT_Class")]
        public RT_ClassEnumT SupportedRT_Class { get; set; }

        [XmlAttribute("SupportedRT_Classes")]
        public string SupportedRT_Classes { get; set; }
    }
}
