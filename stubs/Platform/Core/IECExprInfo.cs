// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IECExprInfo : PELTELOR.ElreVia.Core.Objects.IIECExprInfo
    {
        IType Type { get; }

        bool IsBitAccess { get; }

        bool IsProperty { get; }

        IVariable Var { get; }

        string PropertyMonitor { get; }
    }
}
