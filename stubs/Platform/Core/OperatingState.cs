// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum OperatingState
    {
        WithIsCodeMonitoring,
        AfterReset,
        ForceUnactiveExecutionpoints,
        Nothing,
        Idle,
        Exception,
        CoreDumpProject,
        BreakpointTriggered,
        None
    }
}
