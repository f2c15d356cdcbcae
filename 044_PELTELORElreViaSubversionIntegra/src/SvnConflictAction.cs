/*
 * Actions a conflict can involve. Edit comes first, so it is the zero default.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnConflictAction
    {
        [ReleasedEnumMember]
        Edit,
        [ReleasedEnumMember]
        Add,
        [ReleasedEnumMember]
        Delete,
        [ReleasedEnumMember]
        Replace
    }
}
