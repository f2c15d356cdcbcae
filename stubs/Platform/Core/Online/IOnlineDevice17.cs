// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice17 : IOnlineDevice16
    {
        Version RuntimeSystemVersion { get; }

        void Wink();

        bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode);
    }
}
