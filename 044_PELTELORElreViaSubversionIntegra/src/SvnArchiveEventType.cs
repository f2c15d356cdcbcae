/*
 * Archive event kinds with explicit values 1 to 3, so zero is not a member.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnArchiveEventType
    {
        [ReleasedEnumMember]
        DataSkipped = 1,
        [ReleasedEnumMember]
        Warning = 2,
        [ReleasedEnumMember]
        Error = 3
    }
}
