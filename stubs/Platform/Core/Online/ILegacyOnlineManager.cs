// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILegacyOnlineManager
    {
        event EventHandler AfterDeviceLogout;

        event EventHandler AfterDeviceLogin;

        bool IsOnline(object objectGuid);
    }
}
