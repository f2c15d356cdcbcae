// Stand-in for the platform (declared from what its callers use): flags of a gateway.
namespace PELTELOR.ElreVia.Core.Online
{
    [System.Flags]
    public enum GatewayFlags
    {
        None = 0,
        UserDefinedGatewayID = 1,
        UserDefinedGatewayName = 2,
        IsGroup = 4
    }
}
