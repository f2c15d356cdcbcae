// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeMux : IBoxTree
    {
        IMerger Merger { get; }
    }
}
