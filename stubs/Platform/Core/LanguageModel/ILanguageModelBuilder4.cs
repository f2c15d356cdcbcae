// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder4 : ILanguageModelBuilder3
    {
        IType ParseType(string stHeadOfExp, bool arg1);

        IExpression ParseExpression(string stCondition, bool arg1);

        ISequenceStatement2 CreateSequenceStatement(object arg0);

        IStatement CreatePragmaStatement2(object arg0, string arg1);

        IStatement ParseSTSnippet(object sTContent);

        object CreateExpressionStatement(IExpression condition);
    }
}
