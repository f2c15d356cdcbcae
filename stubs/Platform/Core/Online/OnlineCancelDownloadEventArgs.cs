// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelDownloadEventArgs : EventArgs
    {
        public OnlineCancelDownloadEventArgs(Guid applicationGuid, KindOfDownloadCommand arg1)
        {
        }
        public KindOfDownloadCommand KindOf { get; set; }

        public Exception Exception { get; set; }
    }
}
