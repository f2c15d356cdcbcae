// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IInputVariable
    {
        IOnlineVarRef OnlineVarRef { get; }

        IOnlineExpression OnlineExpression { get; set; }

        object Tag { get; }

        IInputVariableType RequiredType { get; }

        string Name { get; }
    }
}
