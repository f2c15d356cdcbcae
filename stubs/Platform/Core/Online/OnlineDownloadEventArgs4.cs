// Stand-in for the platform's online event arguments of a finished download with its boot project transfer.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs4 : OnlineDownloadEventArgs2
    {
        public OnlineDownloadEventArgs4(Guid guidObject, KindOfDownloadCommand kindOf, Exception ex, BootProjectTransferMode transferMode, bool bFastOnlineChange)
            : base(guidObject, kindOf, ex)
        {
            TransferMode = transferMode;
            FastOnlineChange = bFastOnlineChange;
        }

        public BootProjectTransferMode TransferMode { get; private set; }

        public bool FastOnlineChange { get; private set; }
    }
}
