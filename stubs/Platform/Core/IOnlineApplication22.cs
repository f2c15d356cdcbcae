// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOnlineApplication22 : PELTELOR.ElreVia.Core.Online.IOnlineApplication21
    {
        void SetConditionalBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string empty, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int hitCount, bool watchpoint, PELTELOR.ElreVia.Core.LanguageModel.IExpression condition, string stCodeToExecute, string logMessageFormat);
    }
}
