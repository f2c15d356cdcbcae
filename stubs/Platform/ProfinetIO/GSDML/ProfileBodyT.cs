// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the body of the profile.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ProfileBodyT
    {
        [XmlElement("DeviceIdentity")]
        public DeviceIdentityT DeviceIdentity { get; set; }

        [XmlElement("DeviceFunction")]
        public DeviceFunctionT DeviceFunction { get; set; }

        [XmlElement("ApplicationProcess")]
        public ApplicationProcessT ApplicationProcess { get; set; }
    }
}
