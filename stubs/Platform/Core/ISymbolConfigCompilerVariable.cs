// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISymbolConfigCompilerVariable
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable4 CompilerVariable { get; }
    }
}
