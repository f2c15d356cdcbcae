// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager3 : PELTELOR.ElreVia.Core.Online.ILanguageModelManager2
    {
        PELTELOR.ElreVia.Core.ITypeInfo TypeInfo { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid activeApplication);

        object CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string expressionText, bool arg1, bool arg2, bool arg3, bool arg4);
    }
}
