// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIECExprInfo
    {
        IType Type { get; }

        IVariable Var { get; }

        bool IsProperty { get; }
    }
}
