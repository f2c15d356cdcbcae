/*
 * Conflict reasons, numbered implicitly from 0 with Edited as the default. Adding a member
 * anywhere but the end shifts the later values.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnConflictReason
    {
        [ReleasedEnumMember]
        Edited,
        [ReleasedEnumMember]
        Obstructed,
        [ReleasedEnumMember]
        Deleted,
        [ReleasedEnumMember]
        Missing,
        [ReleasedEnumMember]
        NotVersioned,
        [ReleasedEnumMember]
        Added,
        [ReleasedEnumMember]
        Replaced
    }
}
