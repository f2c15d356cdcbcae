// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelUtilities
    {
        IPreCompileUtilities PreCompileUtils { get; }
        ICompileUtilities CompileUtils { get; }
    }
}
