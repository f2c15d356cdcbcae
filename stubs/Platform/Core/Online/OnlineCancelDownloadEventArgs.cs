// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelDownloadEventArgs : System.EventArgs
    {
        public OnlineCancelDownloadEventArgs(System.Guid applicationGuid, PELTELOR.ElreVia.Core.KindOfDownloadCommand arg1)
        {
        }
        public PELTELOR.ElreVia.Core.KindOfDownloadCommand KindOf { get; set; }

        public System.Exception Exception { get; set; }
    }
}
