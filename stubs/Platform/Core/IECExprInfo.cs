// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IECExprInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        bool IsBitAccess { get; }

        bool IsProperty { get; }

        PELTELOR.ElreVia.Composer.IVar Var { get; }

        string PropertyMonitor { get; }
    }
}
