// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs : System.EventArgs
    {
        public OnlineDownloadEventArgs(System.Guid applicationGuid, PELTELOR.ElreVia.Core.KindOfDownloadCommand arg1)
        {
        }
        public PELTELOR.ElreVia.Core.KindOfDownloadCommand KindOf { get; set; }
    }
}
