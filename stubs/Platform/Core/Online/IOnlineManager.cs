// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
        event ApplicationStateChangedEventHandler ApplicationStateChanged;

        event AfterDeviceLogoutEventHandler AfterDeviceLogout;

        event AfterDeviceLoginEventHandler AfterDeviceLogin;

        event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        IOnlineDevice GetOnlineDevice(Guid objectGuid);

        IOnlineDevice CreateOnlineDevice(Guid guidGateway);

        IOnlineApplication GetApplication(Guid objectGuid);

        IGateway GetGateway(object gateway);
    }
}
