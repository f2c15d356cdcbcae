// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public delegate void DeviceCallbackHandler(PELTELOR.ElreVia.Core.Online.ITargetDescription devDesc, PELTELOR.ElreVia.Core.GatewayNetworkNode gwNode);
}
