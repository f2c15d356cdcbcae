// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication2 : PELTELOR.ElreVia.Core.Online.IOnlineApplication
    {
        event PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event PELTELOR.ElreVia.Core.BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationDownloadEventHandler AfterApplicationDownload;

        event PELTELOR.ElreVia.Core.DuringApplicationDownloadEventHandler DuringApplicationDownload;
    }
}
