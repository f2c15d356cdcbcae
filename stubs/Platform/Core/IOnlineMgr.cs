// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOnlineMgr
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs> BeforeApplicationLogin;

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineEventArgs> AfterApplicationLogout;

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineEventArgs> AfterApplicationLogin;

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetOnlineDevice(System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid activeApplication);

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);
        PELTELOR.ElreVia.Core.IGatewayClientManager GatewayClientManager { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayDriver GetGatewayDriver(System.Guid guidDriver);

        PELTELOR.ElreVia.Core.Online.ITargetDescription CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress parentAddress, PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddress, string name, string dummyTargetTypeName);

        object CreateOnlineDevice(string name, PELTELOR.ElreVia.Core.Online.IDeviceAddress parentAddress);

        PELTELOR.ElreVia.Core.Online.ITargetDescription CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddress, PELTELOR.ElreVia.Core.Online.IDeviceAddress parentAddress, string stName);

        void RemoveGateway(System.Guid gatewayGuid);

        PELTELOR.ElreVia.Core.Online.IGateway AddGateway(string stName, System.Guid guidDriver, PELTELOR.ElreVia.Core.Online.IGatewayParams paramsDriver);

        PELTELOR.ElreVia.Core.Online.IGateway[] GetGateways();
    }
}
