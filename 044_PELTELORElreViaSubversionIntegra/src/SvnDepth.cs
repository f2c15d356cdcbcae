using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Unknown and Exclude are negative markers, not depths. Empty through Infinity run from 0 to
    /// 3, so numeric order follows depth only within that range.
    /// </summary>
    public enum SvnDepth
    {
        /// <summary>
        /// Depth undetermined or ignored
        /// </summary>
        [ReleasedEnumMember]
        Unknown = -2,

        /// <summary>
        /// Item shouldn't be there
        /// </summary>
        [ReleasedEnumMember]
        Exclude = -1,

        /// <summary>
        /// Just this item
        /// </summary>
        [ReleasedEnumMember]
        Empty = 0,

        /// <summary>
        /// This item and immediate children
        /// </summary>
        [ReleasedEnumMember]
        Files,

        /// <summary>
        /// This item and its children, but not subdirectories
        /// </summary>
        [ReleasedEnumMember]
        Children,

        /// <summary>
        /// This item and all children
        /// </summary>
        [ReleasedEnumMember]
        Infinity
    }
}
