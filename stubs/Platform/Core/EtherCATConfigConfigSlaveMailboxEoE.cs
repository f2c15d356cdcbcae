// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EtherCATConfigConfigSlaveMailboxEoE
    {
        public EtherCATConfigConfigSlaveMailboxEoE()
        {
        }
        public PELTELOR.ElreVia.Core.MailboxCmdType[] InitCmds { get; set; }
    }
}
