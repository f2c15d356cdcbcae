// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IIdentifierInfo2 : PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature ContainingSignature { get; }
    }
}
