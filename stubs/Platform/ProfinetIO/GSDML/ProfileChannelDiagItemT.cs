// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a channel diagnosis of a profile.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ProfileChannelDiagItemT
    {
        [XmlElement("Name")]
        public ExternalTextRefT Name { get; set; }

        [XmlElement("Help")]
        public ExternalTextRefT Help { get; set; }

        [XmlArray("ExtChannelDiagList")]
        [XmlArrayItem("ProfileExtChannelDiagItem")]
        public ProfileExtChannelDiagItemT[] ExtChannelDiagList { get; set; }

        [XmlAttribute("ErrorType")]
        public ushort ErrorType { get; set; }

        [XmlAttribute("API")]
        public uint API { get; set; }
    }
}
