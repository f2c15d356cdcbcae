// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelUtilities2 : PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities
    {
        PELTELOR.ElreVia.LanguageModelUtilities.ICompileUtilities CompileUtils { get; }

        object PreCompileUtils { get; }
    }
}
