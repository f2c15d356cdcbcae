// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public interface IGatewayClient
    {
        PELTELOR.ElreVia.Core.IGatewayConnection CreateConnection(PELTELOR.ElreVia.Core.Online.IGatewayDriver driver, PELTELOR.ElreVia.Core.Online.IGatewayParams paramsDriver);

        PELTELOR.ElreVia.Core.Online.IGatewayDriver[] GetGatewayDrivers();
    }
}
