// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum AppReadStatusTags
    {
        Result,
        ExecutionPosition,
        DataBPPosition,
        BPHitCount,
        BPHitCountEx,
        InstancePosition,
        DebugTaskIndex,
        UserNotify,
        LastChangeOfStatus
    }
}
