// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRefProvider2 : PELTELOR.ElreVia.Core.Online.IOnlineVarRefProvider
    {
        PELTELOR.ElreVia.Core.Online.IOnlineVarRef GetVarRef(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments createargs);

        PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory GetFactory();
    }
}
