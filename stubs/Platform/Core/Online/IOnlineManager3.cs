// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// Adds login, logout, operating state and position change events to IOnlineManager2.
    /// </summary>
    public interface IOnlineManager3 : IOnlineManager2
    {
        event PELTELOR.ElreVia.Core.BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        event PELTELOR.ElreVia.Core.BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        event PELTELOR.ElreVia.Utilities.BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        event PELTELOR.ElreVia.Core.BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.OperatingStateChangedEventHandler OperatingStateChanged;

        event PELTELOR.ElreVia.Core.CurrentPositionChangedEventHandler CurrentPositionChanged;
    }
}
