// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication18 : IOnlineApplication17
    {

        bool ExecutionpointsRemainActive { get; set; }

        void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate);

        IOnlineVarRef[] GetForcedVarRefs();

        bool ClaimExecutionpoints(uint crc);

        void ClearExecutionpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint);

        void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string empty, string[] tasks, HitCountCondition hitCountCondition, int hitCount, bool watchpoint, string arg7, string stCodeToExecute, string logMessageFormat);
    }
}
