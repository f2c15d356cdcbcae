using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Each level includes all repercussions from the lower levels
    /// </summary>
    public enum SvnArchiveErrorReaction
    {
        /// <summary>
        /// None is 0 and therefore the default. Later members take 1 to 6 in declaration order, so
        /// inserting a member renumbers all that follow.
        /// </summary>
        [ReleasedEnumMember]
        None,
        [ReleasedEnumMember]
        Disconnect,
        [ReleasedEnumMember]
        RevertToLastSaved,
        [ReleasedEnumMember]
        CloseProject,
        [ReleasedEnumMember]
        DisableSvn,
        [ReleasedEnumMember]
        Ignore,
        [ReleasedEnumMember]
        Abort
    }
}
