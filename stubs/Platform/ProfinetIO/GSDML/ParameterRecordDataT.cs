// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a parameter record of a submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ParameterRecordDataT
    {
        [XmlElement("Name")]
        public ExternalTextRefT Name { get; set; }

        [XmlElement("Const")]
        public ParameterRecordDataTConst[] Const { get; set; }

        [XmlElement("Ref")]
        public RecordDataRefT[] Ref { get; set; }

        [XmlAttribute("Index")]
        public ushort Index { get; set; }

        [XmlAttribute("Length")]
        public uint Length { get; set; }

        [XmlAttribute("TransferSequence")]
        public ushort TransferSequence { get; set; }
    }
}
