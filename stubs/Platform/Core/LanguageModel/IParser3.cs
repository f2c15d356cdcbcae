// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParser3 : PELTELOR.ElreVia.Core.LanguageModel.IParser2
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature ParseInterface();

        object ParseGlobalVarlist(string stName);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement ParseVariableDeclarationList();

        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression();

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ParseTypeDeclaration();
    }
}
