// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILegacyOnlineManager
    {
        event AfterLogoutEventHandler AfterDeviceLogout;

        event AfterLoginEventHandler AfterDeviceLogin;

        bool IsOnline(object objectGuid);
    }
}
