// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IDiff3Item
    {
        Diff3SequenceState SequenceState { get; }

        object RightItem { get; }

        object BaseItem { get; }

        object LeftItem { get; }

        Diff3ItemState ItemState { get; }
    }
}
