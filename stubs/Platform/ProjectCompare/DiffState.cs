// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public enum DiffState
    {
        Equal,
        Insertion,
        Deletion,
        Added,
        Changed,
        Deleted,
        Addition,
        Change,
        NoDiff,
        Location,
        RightOnly,
        LeftOnly,
        Different,
        Skipped,
        Replaced,
        DifferentContent,
        DifferentName,
        DifferentAccessRights,
        DifferentProperties,
        DifferentInSomeProperties,
        DifferentOrReplaced,
        DifferentOnlyInProperties,
        Identical,
        Right,
        UnchangedDependencies,
        Data,
        OnlyRight,
        OnlyLeft
    }
}
