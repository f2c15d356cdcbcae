// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPrecompileCrossReferenceNode2 : PELTELOR.ElreVia.Core.IPrecompileCrossReferenceNode
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature ReferencedSignature { get; }
    }
}
