// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager4 : IOnlineManager3
    {
        IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden);
    }
}
