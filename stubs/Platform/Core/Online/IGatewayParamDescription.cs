// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGatewayParamDescription
    {
        string Name { get; }

        long Id { get; }
    }
}
