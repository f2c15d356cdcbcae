// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext2 : PELTELOR.ElreVia.Core.LanguageModel.ICompileContext
    {
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint FindBreakpointByCodePosition(ushort area, uint arg1, bool arg2, out PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU);
    }
}
