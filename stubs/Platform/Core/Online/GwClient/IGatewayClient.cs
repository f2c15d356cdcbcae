// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public interface IGatewayClient
    {
        IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams paramsDriver);

        IGatewayDriver[] GetGatewayDrivers();
    }
}
