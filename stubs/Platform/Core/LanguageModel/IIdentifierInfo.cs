// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IIdentifierInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        PELTELOR.ElreVia.Core.IdentifierInfoFlags Flags { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }

        string Name { get; }

        string Comment { get; }
        PELTELOR.ElreVia.Core.LanguageModel.IContainingSignature ContainingSignature { get; }
    }
}
