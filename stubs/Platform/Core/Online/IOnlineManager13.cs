// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager13 : PELTELOR.ElreVia.Core.Online.IOnlineManager12
    {
        event PELTELOR.ElreVia.Utilities.BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        event PELTELOR.ElreVia.Core.Online.OperatingStateChangedEventHandler OperatingStateChanged;

        event PELTELOR.ElreVia.Core.CurrentPositionChangedEventHandler CurrentPositionChanged;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event PELTELOR.ElreVia.Core.AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        object GatewayClientManager { get; }

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid guidObject);

        PELTELOR.ElreVia.Core.Online.IMonitoringExpression[] GetMonitoringExpressions(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] ovrs);

        bool CheckActiveApplicationFeatureSupport(PELTELOR.ElreVia.Utilities.OnlineFeatureEnum feature);

        PELTELOR.ElreVia.Core.Online.IGatewayDriver GetGatewayDriver(System.Guid guidDriver);

        void SendUserNotification(PELTELOR.ElreVia.Core.Online.IOnlineDevice device, string text, uint seconds, int milliseconds1, int milliseconds2, int infotext_size, string currtask);
    }
}
