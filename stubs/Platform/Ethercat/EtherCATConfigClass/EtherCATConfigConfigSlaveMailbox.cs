// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfigConfigSlaveMailbox
    {
        public PELTELOR.ElreVia.Core.MailboxRecvInfoType Recv { get; set; }

        public object[] Protocol { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxEoE EoE { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxQuameVik QuameVik { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxCoE CoE { get; set; }

        public PELTELOR.ElreVia.Core.EtherCATConfigConfigSlaveMailboxBootStrap BootStrap { get; set; }

        public PELTELOR.ElreVia.Core.MailboxSendInfoType Send { get; set; }
    }
}
