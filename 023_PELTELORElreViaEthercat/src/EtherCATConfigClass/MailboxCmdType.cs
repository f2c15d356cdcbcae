// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class MailboxCmdType
    {
        public byte[] Data { get; set; }

        public int Timeout { get; set; }

        public string Comment { get; set; }

        public TransitionType[] Transition { get; set; }

        public bool Fixed { get; set; }
    }
}
