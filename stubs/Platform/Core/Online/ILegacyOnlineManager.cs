// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILegacyOnlineManager
    {
        event System.EventHandler AfterDeviceLogout;

        event System.EventHandler AfterDeviceLogin;

        bool IsOnline(object objectGuid);
    }
}
