// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// Adds parameter watches, download and reset events, and listing logged-in applications.
    /// </summary>
    public interface IOnlineManager4 : IOnlineManager3
    {
        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateParameterWatch(System.Guid guidDevice, int nModuleId, long lParameterId, int nBitOffset, string stType);

        event PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event PELTELOR.ElreVia.Core.AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        event PELTELOR.ElreVia.Core.AfterApplicationResetEventHandler AfterApplicationReset;

        PELTELOR.ElreVia.Core.Online.IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden);
    }
}
