// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IIdentifierInfo
    {
        ISignature Signature { get; }

        IType Type { get; }

        IdentifierInfoFlags Flags { get; }

        IVariable Variable { get; }

        string Name { get; }

        string Comment { get; }
        IContainingSignature ContainingSignature { get; }
    }
}
