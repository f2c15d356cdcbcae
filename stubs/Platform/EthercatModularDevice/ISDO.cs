// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.EthercatModularDevice
{
    public interface ISDO
    {
        PELTELOR.ElreVia.Core.Components.EthercatType Type { get; }

        object Data { get; }
    }
}
