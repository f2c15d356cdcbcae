// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBreakpoint2 : IBreakpoint
    {
        object OffsetGPRegister { get; }

        int AreaGPRegister { get; }
    }
}
