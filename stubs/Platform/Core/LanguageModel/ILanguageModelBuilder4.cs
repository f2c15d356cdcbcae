// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder4 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType ParseType(string stHeadOfExp, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression(string stCondition, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 CreateSequenceStatement(object arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreatePragmaStatement2(object arg0, string arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement ParseSTSnippet(object sTContent);

        object CreateExpressionStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression condition);
    }
}
