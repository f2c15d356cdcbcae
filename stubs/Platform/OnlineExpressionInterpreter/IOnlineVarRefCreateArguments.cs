// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineVarRefCreateArguments
    {
        string GetVariableName();
    }
}
