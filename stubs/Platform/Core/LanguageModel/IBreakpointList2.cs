// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBreakpointList2 : PELTELOR.ElreVia.Core.LanguageModel.IBreakpointList
    {
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint First { get; }
    }
}
