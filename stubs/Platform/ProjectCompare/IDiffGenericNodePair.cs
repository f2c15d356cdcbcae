// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodePair
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode Right { get; }

        PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode Left { get; }
    }
}
