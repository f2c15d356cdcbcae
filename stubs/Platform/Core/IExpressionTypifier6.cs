// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IExpressionTypifier6 : PELTELOR.ElreVia.Core.IExpressionTypifier5
    {
        void TypifyAndCheckExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression condition, out System.Collections.Generic.IEnumerable<object> messages);

        void TypifyAndCheckStatement(object stBody, out System.Collections.Generic.IEnumerable<object> colMessages);

        void TypifyExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression instanceRoot);
    }
}
