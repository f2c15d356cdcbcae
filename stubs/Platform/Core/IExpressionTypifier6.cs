// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IExpressionTypifier6 : IExpressionTypifier5
    {
        void TypifyAndCheckExpression(IExpression condition, out IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> messages);

        void TypifyAndCheckStatement(IStatement stBody, ref IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> colMessages);
    }
}
