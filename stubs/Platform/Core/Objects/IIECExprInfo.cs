// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIECExprInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        PELTELOR.ElreVia.Composer.IVar Var { get; }

        bool IsProperty { get; }
    }
}
