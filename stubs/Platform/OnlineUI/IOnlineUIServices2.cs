// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IOnlineUIServices2 : IOnlineUIServices
    {
        event AfterLogoutEventHandler AfterLogout;

        event AfterLoginEventHandler AfterLogin;
    }
}
