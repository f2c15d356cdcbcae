// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager3 : IOnlineManager2
    {

        ITargetDescription CreateTargetDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, string stNodeName, string stTargetName);

        IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress addrDevice);

        ITargetDescription CreateTargetDescription(IDeviceAddress deviceAddress, IDeviceAddress parentAddress, string stName);

        void RemoveGateway(Guid gatewayGuid);

        IGateway AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver);

        IGateway[] GetGateways();

        IGateway GetGateway(Guid gateway);

        IGatewayDriver[] GetGatewayDrivers();

        ITargetDescription2 CreateTargetDescription2(IDeviceAddress addrDevice, IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName);
    }
}
