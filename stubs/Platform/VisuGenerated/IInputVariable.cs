// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IInputVariable
    {
        PELTELOR.ElreVia.Core.Online.IOnlineVarRef OnlineVarRef { get; }

        PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression OnlineExpression { get; set; }

        object Tag { get; }

        PELTELOR.ElreVia.VisuGenerated.IInputVariableType RequiredType { get; }

        string Name { get; }
    }
}
