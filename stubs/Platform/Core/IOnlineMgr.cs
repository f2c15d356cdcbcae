// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IOnlineMgr
    {
        event EventHandler<OnlineCancelEventArgs> BeforeApplicationLogin;

        event EventHandler<OnlineEventArgs> AfterApplicationLogout;

        event EventHandler<OnlineEventArgs> AfterApplicationLogin;

        IOnlineDevice GetOnlineDevice(Guid objectGuid);

        IOnlineApplication GetApplication(Guid activeApplication);

        IOnlineVarRef CreateWatch(IVarRef varRef);
        IGatewayClientManager GatewayClientManager { get; }

        IGatewayDriver GetGatewayDriver(Guid guidDriver);

        ITargetDescription CreateTargetDescription(IDeviceAddress parentAddress, IDeviceAddress deviceAddress, string name, string dummyTargetTypeName);

        object CreateOnlineDevice(string name, IDeviceAddress parentAddress);

        ITargetDescription CreateTargetDescription(IDeviceAddress deviceAddress, IDeviceAddress parentAddress, string stName);

        void RemoveGateway(Guid gatewayGuid);

        IGateway AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver);

        IGateway[] GetGateways();
    }
}
