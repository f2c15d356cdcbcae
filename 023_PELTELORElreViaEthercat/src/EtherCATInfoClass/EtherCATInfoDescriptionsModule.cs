// The part's EtherCAT description/configuration schema class, written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfoDescriptionsModule
    {
        public ProfileType Profile { get; set; }

        [XmlElement("SafetyParaMapping", typeof(PdoType))]
        public object[] SafetyParaMapping { get; set; }

        public ModuleTypeType Type { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public string Crc32 { get; set; }
    }
}
