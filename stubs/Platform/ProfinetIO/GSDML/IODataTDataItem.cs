// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): an I/O data item of a submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class IODataTDataItem
    {
        [XmlElement("BitDataItem")]
        public IODataTDataItemBitDataItem[] BitDataItem { get; set; }

        [XmlAttribute("DataType")]
        public DataItemTypeEnumT DataType { get; set; }

        [XmlAttribute("Length")]
        public int Length { get; set; }

        [XmlAttribute("UseAsBits")]
        public bool UseAsBits { get; set; }

        [XmlAttribute("TextId")]
        public string TextId { get; set; }
    }
}
