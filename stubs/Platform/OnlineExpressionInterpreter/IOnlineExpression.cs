// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineExpression
    {
        PreparedValues Value { get; }

        IExpression Expression { get; }
    }
}
