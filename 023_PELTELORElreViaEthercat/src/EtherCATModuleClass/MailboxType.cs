// The part's EtherCAT module description schema class (read by the XmlSerializer), written from what its callers use.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class MailboxType
    {
        public MailboxTypeCoE CoE { get; set; }

        public object VoE { get; set; }

        public MailboxTypeEoE EoE { get; set; }

        public object FoE { get; set; }

        public MailboxTypeQuameVik QuameVik { get; set; }
    }
}
