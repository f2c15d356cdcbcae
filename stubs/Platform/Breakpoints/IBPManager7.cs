// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPManager7 : IBPManager6
    {
        event BPEventHandler BreakpointChanged;

        event BPEventHandler BreakpointCleared;

        event BPEventHandler BreakpointSet;

        event EventHandler CurrentStatementChanged;

        bool GetImplicitReturnPosition(int projectHandle, Guid objectGuid, out long position, out int length);

        IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath);

        bool GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths);

        IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid);

        IBPHelper CreateBreakpointHelper();

        IBP6 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, System.Collections.Generic.IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);

        bool SetBreakpoint(IBP ibp);

        void ClearBreakpoint(IBP ibp);

        bool EnableBreakpoint(IBP ibp);

        void DisableBreakpoint(IBP ibp);

        bool GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop);
    }
}
