// Stand-in for the platform's online event arguments of a download.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs : OnlineEventArgs
    {
        public OnlineDownloadEventArgs(Guid guidObject, KindOfDownloadCommand kindOf)
            : base(guidObject)
        {
            KindOf = kindOf;
        }

        public KindOfDownloadCommand KindOf { get; private set; }
    }
}
