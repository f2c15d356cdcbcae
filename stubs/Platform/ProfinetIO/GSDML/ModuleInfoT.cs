// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the name, texts, order number and releases of a module or submodule.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ModuleInfoT
    {
        [XmlElement("Name")]
        public ExternalTextRefT Name { get; set; }

        [XmlElement("InfoText")]
        public ExternalTextRefT InfoText { get; set; }

        [XmlElement("VendorName")]
        public TokenParameterT VendorName { get; set; }

        [XmlElement("OrderNumber")]
        public TokenParameterT OrderNumber { get; set; }

        [XmlElement("HardwareRelease")]
        public TokenParameterT HardwareRelease { get; set; }

        [XmlElement("SoftwareRelease")]
        public TokenParameterT SoftwareRelease { get; set; }

        [XmlElement("Family")]
        public FamilyT Family { get; set; }

        [XmlAttribute("CategoryRef")]
        public string CategoryRef { get; set; }

        [XmlAttribute("SubCategory1Ref")]
        public string SubCategory1Ref { get; set; }
    }
}
