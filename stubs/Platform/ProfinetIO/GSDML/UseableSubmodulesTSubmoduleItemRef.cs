// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a submodule that a module may hold, in which subslots.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class UseableSubmodulesTSubmoduleItemRef
    {
        [XmlAttribute("SubmoduleItemTarget")]
        public string SubmoduleItemTarget { get; set; }

        [XmlAttribute("AllowedInSubslots")]
        public string AllowedInSubslots { get; set; }

        [XmlAttribute("UsedInSubslots")]
        public string UsedInSubslots { get; set; }

        [XmlAttribute("FixedInSubslots")]
        public string FixedInSubslots { get; set; }
    }
}
