// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ICustomGatewaySelector
    {
        IGateway[] GetCustomGateways(IGateway[] allGateways, long iTargetID, long iTargetType);

        IGatewayDriver GetCustomGatewayDriver(IGatewayDriver[] gwDrivers, out string name);
    }
}
