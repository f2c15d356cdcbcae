// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IBPMgrOrNull
    {
        void EnableBreakpoint(IBP breakpoint);

        void DisableBreakpoint(IBP breakpoint);

        bool SetBreakpoint(IBP breakpoint);

        void ClearBreakpoint(IBP4 existingBP);

        IBP4 CreateBreakpoint(Guid appGuid, object projectHandle, object objectGuid, long nElementId, string[] arg4, object arg5, HitCountCondition disabled, int arg7, bool arg8, string empty, string stStatement, string empty11);

        IBP[] GetBreakpoints(Guid appGuid, object projectHandle, object objectGuid);
    }
}
