// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffItem
    {
        DiffState DiffState { get; }

        ICFCItem LeftItem { get; }

        ICFCItem RightItem { get; }
    }
}
