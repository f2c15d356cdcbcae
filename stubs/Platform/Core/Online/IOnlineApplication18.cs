// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication18 : PELTELOR.ElreVia.Core.Online.IOnlineApplication17
    {
        bool IsLoggedIn { get; }

        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.Core.OperatingState OperatingState { get; }

        bool ExecutionpointsRemainActive { get; set; }

        void Logout();

        void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate);

        bool Login(bool arg0);

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] GetForcedVarRefs();

        bool ClaimExecutionpoints(uint crc);

        void ClearExecutionpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint);

        void SetConditionalBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string empty, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int hitCount, bool watchpoint, string arg7, string stCodeToExecute, string logMessageFormat);
    }
}
