// Stand-in for the platform's IGatewayParams interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayParams
    {
        object this[long lParamId] { get; set; }

        long[] Ids { get; }

        bool Equals(PELTELOR.ElreVia.Core.Online.IGatewayParams value);
    }
}
