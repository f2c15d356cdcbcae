// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the interface and port submodules of an access point or module.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class SystemDefinedSubmoduleListT
    {
        [XmlElement("InterfaceSubmoduleItem")]
        public InterfaceSubmoduleItemT InterfaceSubmoduleItem { get; set; }

        [XmlElement("PortSubmoduleItem")]
        public BuiltInPortSubmoduleItemT[] PortSubmoduleItem { get; set; }
    }
}
