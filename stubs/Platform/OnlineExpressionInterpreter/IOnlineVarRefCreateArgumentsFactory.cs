// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineVarRefCreateArgumentsFactory
    {
        void Initialize(Guid applicationGuid);

        IOnlineVarRefCreateArguments CreateInstance(string resolvedIndexExpression);
    }
}
