// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVarRef
    {
        Guid ApplicationGuid { get; }

        IAddressInfo AddressInfo { get; }

        IExpression WatchExpression { get; }

        ISourcePosition Position { get; }

        object ConstantValue { get; }

        bool GetFlag(VarRefFlag implicitMonitoringActive);
    }
}
