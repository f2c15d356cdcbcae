// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication2 : IOnlineApplication
    {
        event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event AfterApplicationDownloadEventHandler AfterApplicationDownload;

        event DuringApplicationDownloadEventHandler DuringApplicationDownload;
    }
}
