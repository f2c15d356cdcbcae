using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Default is 0, so an unset field reads as Default rather than as an explicit choice.
    /// </summary>
    public enum SvnConflictResolutionMode
    {
        [ReleasedEnumMember]
        Default,
        [ReleasedEnumMember]
        MarkSilently,
        [ReleasedEnumMember]
        MergeSilently,
        [ReleasedEnumMember]
        MergeAndQuery,
        [ReleasedEnumMember]
        QueryAlways,
        [ReleasedEnumMember]
        Manual
    }

    /// <summary>
    /// None is 0, which is what an unset result holds.
    /// </summary>
    public enum SvnConflictResolutionQueryResult
    {
        [ReleasedEnumMember]
        None,
        /// <summary>
        ///  For merger dialogs only. Does not finish the busy cursor for the editor.
        /// </summary>
        [ReleasedEnumMember]
        ApplyAll,
        [ReleasedEnumMember]
        Apply,
        [ReleasedEnumMember]
        Skip,
        [ReleasedEnumMember]
        Abort,
    }

    /// <summary>
    /// Numbering starts at 1, so default(SvnConflictResolverType) is 0, which names no member.
    /// </summary>
    public enum SvnConflictResolverType
    {
        [ReleasedEnumMember]
        InteractiveMerger = 1, // 1 in Windows SVN GUI
        [ReleasedEnumMember]
        AutomaticMerger = 2, // 2
        [ReleasedEnumMember]
        InteractiveStructuralHandler = 3, // 3
        [ReleasedEnumMember]
		AutomaticStructuralHandler = 4, // 4,
    }

    /// <summary>
    /// Represents the action the resolver performed
    /// </summary>
    [ReleasedDelegate]
    public delegate ISvnConflictSolutionResult SvnConflictSolutionExecutor();
}
