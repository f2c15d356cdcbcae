// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the device family.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class FamilyT
    {
        [XmlAttribute("MainFamily")]
        public FamilyEnumT MainFamily { get; set; }

        [XmlAttribute("ProductFamily")]
        public string ProductFamily { get; set; }
    }
}
