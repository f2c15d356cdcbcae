// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffItem
    {
        PELTELOR.ElreVia.ProjectCompare.DiffState DiffState { get; }

        PELTELOR.ElreVia.CFCObject.ICFCItem LeftItem { get; }

        PELTELOR.ElreVia.CFCObject.ICFCItem RightItem { get; }
    }
}
