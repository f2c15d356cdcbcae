// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MailboxSendInfoType
    {
        public MailboxSendInfoType()
        {
        }
        public int Start { get; set; }

        public int Length { get; set; }
    }
}
