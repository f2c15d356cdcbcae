// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineEventArgs : System.EventArgs
    {
        public OnlineEventArgs()
        {
        }

        public OnlineEventArgs(System.Guid applicationGuid)
        {
            GuidObject = applicationGuid;
        }

        public System.Guid GuidObject { get; set; }
    }
}
