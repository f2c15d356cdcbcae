// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>One row of a list diff: the item of each side (null where a side has none) and its state.</summary>
    public interface IDiffItem
    {
        DiffState DiffState { get; }

        object LeftItem { get; }

        object RightItem { get; }
    }
}
