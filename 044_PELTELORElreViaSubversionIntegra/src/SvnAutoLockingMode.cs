/*
 * Auto-locking choices. Default comes first, so it is the enum's zero value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnAutoLockingMode
    {
        [ReleasedEnumMember]
        Default,
        [ReleasedEnumMember]
        Always,
        [ReleasedEnumMember]
        Smart,
        [ReleasedEnumMember]
        Never
    }
}
