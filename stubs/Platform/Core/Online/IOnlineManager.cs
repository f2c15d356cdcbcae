// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
        PELTELOR.ElreVia.Core.Online.IGatewayDriver[] GetGatewayDrivers();

        PELTELOR.ElreVia.Core.Online.IGatewayDriver GetGatewayDriver(System.Guid driverGuid);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice CreateOnlineDevice(string stGatewayName, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice CreateOnlineDevice(System.Guid resObjectGuid);

        PELTELOR.ElreVia.Core.Online.IMonitoringExpression[] GetMonitoringExpressions(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] variables);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetOnlineDevice(System.Guid resObjectGuid);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid onlineApplicationObjectGuid);

        PELTELOR.ElreVia.Core.Online.ITargetDescription CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrParent, string stNodeName, string stTargetName);

        PELTELOR.ElreVia.Core.Online.ITargetDescription CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress address, PELTELOR.ElreVia.Core.Online.IDeviceAddress parent, string stName);

        PELTELOR.ElreVia.Core.Online.IGatewayParams CreateGatewayParams();

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);

        PELTELOR.ElreVia.Core.Online.ITargetDescription2 CreateTargetDescription2(PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName);

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineEventArgs> FlowControlEnabledChanged;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLoginEventHandler AfterDeviceLogin;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler AfterDeviceLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler AfterApplicationLogin;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler ApplicationStateChanged;

        PELTELOR.ElreVia.Core.Online.IGateway GetGateway(System.Guid guidGateway);
        event PELTELOR.ElreVia.Utilities.BeforeApplicationLoginEventHandler BeforeApplicationLogin;
    }
}
