// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs4 : OnlineEventArgs
    {
        public OnlineDownloadEventArgs4(Guid applicationGuid, KindOfDownloadCommand arg1, Exception ex, BootProjectTransferMode transferMode, bool bFastOnlineChage)
        {
        }
    }
}
