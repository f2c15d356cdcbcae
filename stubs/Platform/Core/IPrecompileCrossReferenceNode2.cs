// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IPrecompileCrossReferenceNode2 : IPrecompileCrossReferenceNode
    {
        IVariable Variable { get; }

        ISignature ReferencedSignature { get; }
    }
}
