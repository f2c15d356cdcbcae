// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager4 : PELTELOR.ElreVia.Core.Online.IOnlineManager3
    {
        PELTELOR.ElreVia.Core.Online.IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden);
    }
}
