// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeMux : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        PELTELOR.ElreVia.NWLObject.IMerger Merger { get; }
    }
}
