// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IBPMgrOrNull
    {
        void EnableBreakpoint(PELTELOR.ElreVia.Breakpoints.IBP breakpoint);

        void DisableBreakpoint(PELTELOR.ElreVia.Breakpoints.IBP breakpoint);

        bool SetBreakpoint(PELTELOR.ElreVia.Breakpoints.IBP breakpoint);

        void ClearBreakpoint(PELTELOR.ElreVia.Utilities.IBP4 existingBP);

        PELTELOR.ElreVia.Utilities.IBP4 CreateBreakpoint(System.Guid appGuid, object projectHandle, object objectGuid, long nElementId, string[] arg4, object arg5, PELTELOR.ElreVia.Core.Online.HitCountCondition disabled, int arg7, bool arg8, string empty, string stStatement, string empty11);

        PELTELOR.ElreVia.Breakpoints.IBP[] GetBreakpoints(System.Guid appGuid, object projectHandle, object objectGuid);
    }
}
