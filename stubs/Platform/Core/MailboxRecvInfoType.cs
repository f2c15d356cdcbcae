// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MailboxRecvInfoType
    {
        public MailboxRecvInfoType()
        {
        }
        public int StatusBitAddr { get; set; }

        public bool StatusBitAddrSpecified { get; set; }

        public bool PollTimeSpecified { get; set; }

        public int PollTime { get; set; }

        public int Start { get; set; }

        public int Length { get; set; }
    }
}
