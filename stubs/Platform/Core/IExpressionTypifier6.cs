// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IExpressionTypifier6 : IExpressionTypifier5
    {
        void TypifyAndCheckExpression(IExpression condition, out IEnumerable<object> messages);

        void TypifyAndCheckStatement(object stBody, out IEnumerable<object> colMessages);
    }
}
