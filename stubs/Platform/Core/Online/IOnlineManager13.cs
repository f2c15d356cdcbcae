// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager12
    {
        event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        event OperatingStateChangedEventHandler OperatingStateChanged;

        event CurrentPositionChangedEventHandler CurrentPositionChanged;

        event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        object GatewayClientManager { get; }

        IMonitoringExpression[] GetMonitoringExpressions(IOnlineVarRef[] ovrs);

        bool CheckActiveApplicationFeatureSupport(OnlineFeatureEnum feature);

        IGatewayDriver GetGatewayDriver(Guid guidDriver);

        void SendUserNotification(IOnlineDevice device, string text, uint seconds, int milliseconds1, int milliseconds2, int infotext_size, string currtask);
    }
}
