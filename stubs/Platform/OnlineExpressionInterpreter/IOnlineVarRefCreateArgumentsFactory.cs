// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineVarRefCreateArgumentsFactory
    {
        void Initialize(System.Guid applicationGuid);

        PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments CreateInstance(string resolvedIndexExpression);
    }
}
