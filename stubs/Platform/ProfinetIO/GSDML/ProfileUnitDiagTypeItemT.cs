// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a profile diagnosis (user structure identifier of a profile).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ProfileUnitDiagTypeItemT
    {
        [XmlElement("Ref")]
        public ProfileUnitDiagTypeItemTRef[] Ref { get; set; }

        [XmlAttribute("UserStructureIdentifier")]
        public ushort UserStructureIdentifier { get; set; }

        [XmlAttribute("API")]
        public uint API { get; set; }
    }
}
