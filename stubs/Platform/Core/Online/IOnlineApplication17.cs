// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication17 : IOnlineApplication16
    {
        void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string empty, string[] tasks, HitCountCondition hitCountCondition, int hitCount, string condition);
    }
}
