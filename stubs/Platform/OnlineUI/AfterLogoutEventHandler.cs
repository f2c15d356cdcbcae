// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.OnlineUI
{
    public delegate void AfterLogoutEventHandler(object sender, OnlineUIServicesEventArgs e);
}
