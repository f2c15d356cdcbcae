// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayClientManager
    {
        PELTELOR.ElreVia.Core.Online.GwClient.IGatewayClient GetClientForDriver(System.Guid guidDriver);

        PELTELOR.ElreVia.Core.Online.IGatewayDriver GetDriver(System.Guid guidDriver);
    }
}
