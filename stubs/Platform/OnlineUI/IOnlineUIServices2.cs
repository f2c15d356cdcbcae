// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IOnlineUIServices2 : PELTELOR.ElreVia.OnlineUI.IOnlineUIServices
    {
        event System.EventHandler<PELTELOR.ElreVia.OnlineUI.OnlineUIServicesEventArgs> AfterLogout;

        event System.EventHandler<PELTELOR.ElreVia.OnlineUI.OnlineUIServicesEventArgs> AfterLogin;
    }
}
