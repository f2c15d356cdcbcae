// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class ModuleTypeType
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string ModuleIdent { get; set; }

        [XmlAttribute]
        public string ModuleClass { get; set; }

        [XmlAttribute]
        public int ModulePdoGroup { get; set; }

        [XmlIgnore]
        public bool ModulePdoGroupSpecified { get; set; }
    }
}
