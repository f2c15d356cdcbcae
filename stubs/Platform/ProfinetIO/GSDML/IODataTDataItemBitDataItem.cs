// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a named bit of an I/O data item.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class IODataTDataItemBitDataItem
    {
        [XmlAttribute("BitOffset")]
        public int BitOffset { get; set; }

        [XmlAttribute("TextId")]
        public string TextId { get; set; }
    }
}
