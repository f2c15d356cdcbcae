// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager3 : PELTELOR.ElreVia.Core.Online.IOnlineManager2
    {
        event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler AfterApplicationLogout;

        event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler AfterApplicationLogin;

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetOnlineDevice(System.Guid deviceGuid);

        PELTELOR.ElreVia.Core.Online.ITargetDescription CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrParent, string stNodeName, string stTargetName);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice CreateOnlineDevice(string stGatewayName, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice);

        PELTELOR.ElreVia.Core.Online.ITargetDescription CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddress, PELTELOR.ElreVia.Core.Online.IDeviceAddress parentAddress, string stName);

        void RemoveGateway(System.Guid gatewayGuid);

        PELTELOR.ElreVia.Core.Online.IGateway AddGateway(string stName, System.Guid guidDriver, PELTELOR.ElreVia.Core.Online.IGatewayParams paramsDriver);

        PELTELOR.ElreVia.Core.Online.IGateway[] GetGateways();

        PELTELOR.ElreVia.Core.Online.IGateway GetGateway(System.Guid gateway);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid appGuid);

        PELTELOR.ElreVia.Core.Online.IGatewayDriver[] GetGatewayDrivers();

        PELTELOR.ElreVia.Core.ITargetDescription2 CreateTargetDescription2(PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName);
    }
}
