// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMergeableObject
    {
        PELTELOR.ElreVia.Core.Objects.IObjectMerger CreateMerger(PELTELOR.ElreVia.Core.Objects.IObject obj);
    }
}
