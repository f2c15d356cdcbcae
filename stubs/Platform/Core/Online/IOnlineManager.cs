// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
        event PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler ApplicationStateChanged;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler AfterDeviceLogout;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLoginEventHandler AfterDeviceLogin;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler AfterApplicationLogin;

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetOnlineDevice(System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice CreateOnlineDevice(System.Guid guidGateway);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Online.IGateway GetGateway(object gateway);
    }
}
