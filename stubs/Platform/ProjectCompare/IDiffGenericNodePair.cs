// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodePair
    {
        IDiffGenericNode Right { get; }

        IDiffGenericNode Left { get; }
    }
}
