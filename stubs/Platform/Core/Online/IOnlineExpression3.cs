// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineExpression3 : IOnlineExpression2
    {
        bool Reached { get; }

        bool FlowControl { get; }

        void SetOnlineVarRef(string stVariable, IOnlineVarRef onlineVar);
    }
}
