// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayDriverItem
    {
        IGatewayParams Params { get; }

        PELTELOR.ElreVia.Core.Online.IDriver Driver { get; }
    }
}
