// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The kind of range a three-way diff row belongs to; 0 until the range is analyzed.</summary>
    public enum Diff3SequenceState
    {
        NoneDetermined = 0,
        EqualRange,
        MergeableRange,
        ConflictRange
    }
}
