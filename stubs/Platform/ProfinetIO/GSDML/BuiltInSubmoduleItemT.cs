// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a virtual submodule built into an access point or module.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class BuiltInSubmoduleItemT : SubmoduleItemBaseT
    {
        [XmlAttribute("FixedInSubslots")]
        public string FixedInSubslots { get; set; }
    }
}
