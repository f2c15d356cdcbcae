// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRefCreateArgumentsFactory2 : PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory
    {
        PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments CreateInstance(PELTELOR.ElreVia.Core.LanguageModel.IExpression exp);
    }
}
