// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IOnlineApplication22 : IOnlineApplication21
    {
        void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string empty, string[] tasks, HitCountCondition hitCountCondition, int hitCount, bool watchpoint, IExpression condition, string stCodeToExecute, string logMessageFormat);
    }
}
