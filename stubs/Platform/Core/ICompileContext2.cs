// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext2 : ICompileContext
    {
        IBreakpoint FindBreakpointByCodePosition(ushort area, uint offset, bool arg2, ref ICompiledPOU compiledPOU);
    }
}
