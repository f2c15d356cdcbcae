/*
 * Each action's value is its character code, for example Add is 'A', which is 65. Casting a letter
 * yields the member, and None is 0.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnChangeAction
    {
        [ReleasedEnumMember]
        None = 0,
        [ReleasedEnumMember]
        Add = 'A',
        [ReleasedEnumMember]
        Delete = 'D',
        [ReleasedEnumMember]
        Modify = 'M',
        [ReleasedEnumMember]
        Replace = 'R',
    }
}
