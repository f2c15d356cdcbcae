/*
 * Tri-state choice: Default, which is the zero value, or an explicit Yes or No.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnConflictUseMarkerMode
    {
        [ReleasedEnumMember]
        Default,
        [ReleasedEnumMember]
        Yes,
        [ReleasedEnumMember]
        No,
    }
}
