// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs : EventArgs
    {
        public OnlineDownloadEventArgs(Guid applicationGuid, KindOfDownloadCommand arg1)
        {
        }
        public KindOfDownloadCommand KindOf { get; set; }
    }
}
