// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISVInterceptionProvider
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.SVNodesPastingEventArgs> SVNodesPastingInterception;

        event System.EventHandler<PELTELOR.ElreVia.Core.SVNodesRemovingEventArgs> SVNodesRemovingInterception;
    }
}
