// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INetworkOperation
    {
        object Remove { get; }

        object Modify { get; }

        object Insert { get; }
    }
}
