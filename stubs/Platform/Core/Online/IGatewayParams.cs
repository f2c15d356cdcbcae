// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayParams
    {
        long[] Ids { get; }

        object this[long arg0] { get; }
    }
}
