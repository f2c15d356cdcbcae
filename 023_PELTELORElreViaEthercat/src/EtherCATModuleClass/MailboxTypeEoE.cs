// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class MailboxTypeEoE
    {
        [XmlAttribute]
        public bool IP { get; set; }
    }
}
