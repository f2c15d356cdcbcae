// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the input or output data of a submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class IODataT
    {
        [XmlElement("DataItem")]
        public IODataTDataItem[] DataItem { get; set; }

        [XmlAttribute("Consistency")]
        public string Consistency { get; set; }
    }
}
