// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ModuleTypeType
    {
        [XmlAttribute]
        public string ModuleIdent { get; set; }
    }
}
