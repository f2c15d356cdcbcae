// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Device
{
    public delegate void DeviceCallbackHandler(ITargetDescription devDesc, GatewayNetworkNode gwNode);
}
