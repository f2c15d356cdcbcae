// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// GetSlaveSettings fills Recv and Send from sync managers of type 2 and 3, BootStrap from the
    /// EEPROM bytes, and Protocol from the collected protocol list. CoE, QuameVik and EoE are set
    /// only when they carry init commands.
    /// </summary>
    public class EtherCATConfigConfigSlaveMailbox
    {
        public PELTELOR.ElreVia.Core.MailboxRecvInfoType Recv { get; set; }

        public EtherCATConfigConfigSlaveMailboxProtocol[] Protocol { get; set; }

        public EtherCATConfigConfigSlaveMailboxEoE EoE { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxQuameVik QuameVik { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxCoE CoE { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxBootStrap BootStrap { get; set; }

        public PELTELOR.ElreVia.Core.MailboxSendInfoType Send { get; set; }
    }
}
