// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EtherCATConfigConfigSlaveMailboxBootStrap
    {
        public EtherCATConfigConfigSlaveMailboxBootStrap()
        {
        }
        public PELTELOR.ElreVia.Core.MailboxRecvInfoType Recv { get; set; }

        public PELTELOR.ElreVia.Core.MailboxSendInfoType Send { get; set; }
    }
}
