// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.Core.Online
{
    public delegate void OnlineExpressionEventHandler(IOnlineExpression expression);
}
