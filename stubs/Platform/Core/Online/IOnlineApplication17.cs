// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication17 : PELTELOR.ElreVia.Core.Online.IOnlineApplication16
    {
        void SetConditionalBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string empty, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int hitCount, string condition);
    }
}
