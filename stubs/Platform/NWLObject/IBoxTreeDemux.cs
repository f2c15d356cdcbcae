// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeDemux : IBoxTree
    {
        IBoxTree Input { get; }

        int VarId { get; set; }
    }
}
