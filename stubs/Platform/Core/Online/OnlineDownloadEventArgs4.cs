// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs4 : PELTELOR.ElreVia.Core.Online.OnlineEventArgs
    {
        public OnlineDownloadEventArgs4(System.Guid applicationGuid, PELTELOR.ElreVia.Core.KindOfDownloadCommand arg1, System.Exception ex, PELTELOR.ElreVia.Core.BootProjectTransferMode transferMode, bool bFastOnlineChage)
        {
        }
    }
}
