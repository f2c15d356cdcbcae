// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICustomGatewaySelector
    {
        PELTELOR.ElreVia.Core.Online.IGateway[] GetCustomGateways(PELTELOR.ElreVia.Core.Online.IGateway[] allGateways, long iTargetID, long iTargetType);

        PELTELOR.ElreVia.Core.Online.IGatewayDriver GetCustomGatewayDriver(PELTELOR.ElreVia.Core.Online.IGatewayDriver[] gwDrivers, out string name);
    }
}
