// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayDriver2 : PELTELOR.ElreVia.Core.Online.IGatewayDriver
    {
        int ConnectionTimeoutSeconds { get; }
    }
}
