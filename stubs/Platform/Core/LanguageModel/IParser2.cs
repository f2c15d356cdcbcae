// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParser2 : PELTELOR.ElreVia.Core.LanguageModel.IParser
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression();

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ParseTypeDeclaration();
    }
}
