// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): a module that an access point may hold, in which slots.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(AnonymousType = true, Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class UseableModulesTModuleItemRef
    {
        [XmlAttribute("ModuleItemTarget")]
        public string ModuleItemTarget { get; set; }

        [XmlAttribute("AllowedInSlots")]
        public string AllowedInSlots { get; set; }

        [XmlAttribute("UsedInSlots")]
        public string UsedInSlots { get; set; }

        [XmlAttribute("FixedInSlots")]
        public string FixedInSlots { get; set; }
    }
}
