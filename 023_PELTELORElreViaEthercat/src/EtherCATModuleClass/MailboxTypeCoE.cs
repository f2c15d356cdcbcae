// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class MailboxTypeCoE
    {
        [XmlElement("InitCmd")]
        public ModuleTypeMailboxCoEInitCmd[] InitCmd { get; set; }

        [XmlAttribute]
        public bool DiagHistory { get; set; }

        [XmlIgnore]
        public bool DiagHistorySpecified { get; set; }

        [XmlAttribute]
        public bool SdoInfo { get; set; }

        [XmlIgnore]
        public bool SdoInfoSpecified { get; set; }
    }
}
