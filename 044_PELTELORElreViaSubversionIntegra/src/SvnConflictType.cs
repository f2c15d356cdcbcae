/*
 * Separates content, property and tree conflicts, whose values run 0 to 2 in declared order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnConflictType
    {
        [ReleasedEnumMember]
        Content,
        [ReleasedEnumMember]
        Property,
        [ReleasedEnumMember]
        TreeConflict
    }
}
