// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class ModuleType
    {
        public ModuleTypeType Type { get; set; }

        [XmlElement("SafetyParaMapping")]
        public PdoType[] SafetyParaMapping { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        public MailboxType Mailbox { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }
    }
}
