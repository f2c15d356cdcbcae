// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>One row of a three-way diff of left and right against base.</summary>
    public interface IDiff3Item
    {
        object LeftItem { get; }

        object BaseItem { get; }

        object RightItem { get; }

        DiffState LeftBaseState { get; }

        DiffState RightBaseState { get; }

        DiffState LeftRightState { get; }

        Diff3ItemState ItemState { get; }

        Diff3SequenceState SequenceState { get; }
    }
}
