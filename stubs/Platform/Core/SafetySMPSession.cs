// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SafetySMPSession
    {
        public SafetySMPSession()
        {
        }
        public uint uiContainerIDN { get; set; }

        public object uiSessionId { get; set; }
    }
}
