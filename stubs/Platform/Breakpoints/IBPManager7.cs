// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPManager7 : PELTELOR.ElreVia.Breakpoints.IBPManager6
    {
        event PELTELOR.ElreVia.Breakpoints.BPEventHandler BreakpointChanged;

        event PELTELOR.ElreVia.Breakpoints.BPEventHandler BreakpointCleared;

        event PELTELOR.ElreVia.Breakpoints.BPEventHandler BreakpointSet;

        event System.EventHandler CurrentStatementChanged;

        bool GetImplicitReturnPosition(int projectHandle, System.Guid objectGuid, out long position, out int length);

        PELTELOR.ElreVia.Breakpoints.IBP[] GetBreakpoints(System.Guid applicationGuid, int nProjectHandle, System.Guid objectGuid, string stInstancePath);

        bool GetBreakpointPositions(System.Guid guidApplication, int nProjectHandle, System.Guid objectGuid, out long[] positions, out int[] lengths);

        PELTELOR.ElreVia.Breakpoints.IBP[] GetBreakpoints(System.Guid applicationGuid, int nProjectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Utilities.IBPHelper CreateBreakpointHelper();

        bool GetStatementOnCallstack(System.Guid applicationGuid, out int nProjectHandle, out System.Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop);
    }
}
