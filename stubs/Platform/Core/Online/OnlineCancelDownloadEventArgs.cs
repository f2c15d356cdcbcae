// Stand-in for the platform's cancelable online event arguments of a download.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelDownloadEventArgs : OnlineCancelEventArgs
    {
        public OnlineCancelDownloadEventArgs(Guid guidObject, KindOfDownloadCommand kindOf)
            : base(guidObject)
        {
            KindOf = kindOf;
        }

        public KindOfDownloadCommand KindOf { get; private set; }
    }
}
