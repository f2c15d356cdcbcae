// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineExpression2 : IOnlineExpression
    {
        ICompiledType ResultingCompiledType { get; }
    }
}
