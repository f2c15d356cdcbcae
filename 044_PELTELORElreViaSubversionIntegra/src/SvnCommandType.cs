using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Numeric values do not follow declaration order. Implicit members count on from the previous
    /// one, so insertions shift later values, and C# accepts duplicate values without error.
    /// </summary>
    public enum SvnCommandType
    {
        /// <summary>
        /// Unknown or invalid SvnCommand 
        /// </summary>
        [ReleasedEnumMember]
        Unknown = 0,

        /*Execution commands */

        /// <summary>
        /// Svn add. WorkingCopyCommand requires specialization
        /// </summary>
        [ReleasedEnumMember]
        Add = 0x1,

        /// <summary>
        /// ChangeList command requires specialization
        /// </summary>
        [ReleasedEnumMember]
        AddToChangeList = 0x2,

        /// <summary>
        /// Add and AddToChangeList use hex literals but are not flags: Blame follows as 3, so never
        /// combine members with |. From here, CheckOut is 4, and the count continues to
        /// MergesMerged at 26.
        /// </summary>
        [ReleasedEnumMember]
        Blame,

        /// <summary>
        /// Svn checkout. Specialization for projects, single objects, all objects, etc. via class CCheckOutCommnd
        /// </summary>
        [ReleasedEnumMember]
        CheckOut,

        [ReleasedEnumMember]
        CleanUp,

        /// <summary>
        /// Svn commit. WorkingCopyCommand requires specialization
        /// </summary>
        [ReleasedEnumMember]
        Commit,

        [ReleasedEnumMember]
        Copy,

        [ReleasedEnumMember]
        CreateDirectory,

        [ReleasedEnumMember]
        Delete,

        [ReleasedEnumMember]
        Diff,

        [ReleasedEnumMember]
        DiffMerge,

        [ReleasedEnumMember]
        DiffSummary,

        [ReleasedEnumMember]
        Export,

        [ReleasedEnumMember]
        GetAppliedMergeInfo,

        [ReleasedEnumMember]
        GetProperty,

        [ReleasedEnumMember]
        GetRevisionProperty,

        [ReleasedEnumMember]
        GetSuggestedMergeSources,

        [ReleasedEnumMember]
        Import,

        [ReleasedEnumMember]
        Info,

        [ReleasedEnumMember]
        List,

        [ReleasedEnumMember]
        ListChangeList,

        [ReleasedEnumMember]
        Lock,

        [ReleasedEnumMember]
        Log,

        [ReleasedEnumMember]
        Merge,

        [ReleasedEnumMember]
        MergesEligible,

        [ReleasedEnumMember]
        MergesMerged,

        /// <summary>
        /// Explicit 40 fills the slot after Unlock, which is 39.
        /// </summary>
        [ReleasedEnumMember]
        Update = 40,

        /// <summary>
        /// Numbering restarts at 27, continuing from MergesMerged at 26. One more member before
        /// Unlock would push Unlock to 40 and silently collide with Update.
        /// </summary>
        [ReleasedEnumMember]
        Move = 27,

        [ReleasedEnumMember]
        PropertyList,

        [ReleasedEnumMember]
        ReintegrationMerge,

        [ReleasedEnumMember]
        Relocate,

        [ReleasedEnumMember]
        RemoveFromChangeList,

        [ReleasedEnumMember]
        Resolved,

        [ReleasedEnumMember]
        Revert,

        [ReleasedEnumMember]
        RevisionPropertyList,

        [ReleasedEnumMember]
        SetProperty,

        [ReleasedEnumMember]
        SetRevisionProperty,

        [ReleasedEnumMember]
        Status,

        [ReleasedEnumMember]
        Switch,

        [ReleasedEnumMember]
        Unlock,

        /// <summary>
        /// Skips 40, which Update holds. Upgrade and Patch follow as 42 and 43.
        /// </summary>
        [ReleasedEnumMember]
        Write = 41,

        [ReleasedEnumMember]
        Upgrade,

        [ReleasedEnumMember]
        Patch,

        /*Internal utitility commands*/

        [ReleasedEnumMember]
        WriteRelated = 0x2003,

        /// <summary>
        /// Utility codes sit in separate ranges, clear of the 0 to 43 command range. WriteRelated,
        /// FileVersions and ReplayRevision use 0x2001 to 0x2003, and the working-copy queries use
        /// 0x1001 to 0x1003.
        /// </summary>
        [ReleasedEnumMember]
        FileVersions = 0x2001,

        [ReleasedEnumMember]
        ReplayRevision = 0x2002,

        /// <summary>
        /// Actually only uses some properties of WorkingCopyInfo, but mostly revelant for revision and all "Committed*" properties
        /// </summary>
        [ReleasedEnumMember]
        GetWorkingCopyInfo = 0x1001,

        /// <summary>
        /// Actually only uses some properties of WorkingCopyInfo, but mostly revelant for revision and all "Committed*" properties
        /// </summary>
        [ReleasedEnumMember]
        GetWorkingCopyVersion = 0x1002,

        /// <summary>
        /// Actually only uses some properties of WorkingCopyInfo, but mostly revelant for revision and all "Committed*" properties
        /// </summary>
        [ReleasedEnumMember]
        GetWorkingCopyEntries = 0x1003,

        /// <summary>
        /// 0x501 is 1281, also outside the 0 to 43 command range.
        /// </summary>
        [ReleasedEnumMember]
        CropWorkingCopy = 0x501,
    }
}
