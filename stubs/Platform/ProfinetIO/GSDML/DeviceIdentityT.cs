// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the vendor and device id of the device.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class DeviceIdentityT
    {
        [XmlElement("InfoText")]
        public ExternalTextRefT InfoText { get; set; }

        [XmlElement("VendorName")]
        public TokenParameterT VendorName { get; set; }

        [XmlAttribute("VendorID")]
        public string VendorID { get; set; }

        [XmlAttribute("DeviceID")]
        public string DeviceID { get; set; }
    }
}
