// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs2 : PELTELOR.ElreVia.Core.Online.OnlineEventArgs
    {
        public OnlineDownloadEventArgs2(System.Guid applicationGuid, PELTELOR.ElreVia.Core.KindOfDownloadCommand arg1, System.Exception ex)
        {
        }
        public object DownloadException { get; set; }
    }
}
