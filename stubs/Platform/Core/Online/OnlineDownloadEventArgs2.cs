// Stand-in for the platform's online event arguments of a finished download and its failure.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs2 : OnlineDownloadEventArgs
    {
        public OnlineDownloadEventArgs2(Guid guidObject, KindOfDownloadCommand kindOf, Exception ex)
            : base(guidObject, kindOf)
        {
            DownloadException = ex;
        }

        public Exception DownloadException { get; private set; }
    }
}
