// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): an additional value of an extended channel diagnosis.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ExtChannelAddValueItemT
    {
        [XmlAttribute("Id")]
        public byte Id { get; set; }

        [XmlAttribute("DataType")]
        public ExtChannelAddValueDataItemTypeEnumT DataType { get; set; }
    }
}
