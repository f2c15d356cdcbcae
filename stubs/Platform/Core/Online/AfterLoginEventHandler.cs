// Stand-in for the platform (declared from what its callers use): the login/logout events of the legacy online manager.
namespace PELTELOR.ElreVia.Core.Online
{
    public delegate void AfterLoginEventHandler(object sender, LegacyOnlineEventArgs e);
}
