// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a value given in the attribute Value (vendor name, order number, releases).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class TokenParameterT
    {
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
