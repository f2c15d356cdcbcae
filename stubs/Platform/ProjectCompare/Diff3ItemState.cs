// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public enum Diff3ItemState
    {
        LeftEqualsRightButDifferFromBase,
        LinesOnlyInLeft,
        LinesOnlyInRight,
        NoDifferences,
        LinesMissingInLeft,
        LinesMissingInRight,
        LinesModifiedInBoth
    }
}
