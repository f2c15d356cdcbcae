// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a value in a record: its place, type and value list.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ValueItemReferenceT
    {
        [XmlAttribute("ValueItemTarget")]
        public string ValueItemTarget { get; set; }

        [XmlAttribute("ByteOffset")]
        public uint ByteOffset { get; set; }

        [XmlAttribute("BitOffset")]
        public string BitOffset { get; set; } = "0";

        [XmlAttribute("BitLength")]
        public string BitLength { get; set; } = "1";

        [XmlAttribute("DataType")]
        public RefTypeEnumT DataType { get; set; }

        [XmlAttribute("Length")]
        public ushort Length { get; set; }

        [XmlAttribute("TextId")]
        public string TextId { get; set; }
    }
}
