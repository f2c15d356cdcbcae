// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs2 : OnlineEventArgs
    {
        public OnlineDownloadEventArgs2(Guid applicationGuid, KindOfDownloadCommand arg1, Exception ex)
        {
        }
        public object DownloadException { get; set; }
    }
}
