// Stand-in for the platform (declared from what its callers use): the cross references that the
// precompiler found, by the precompile ids of the signature (and variable) accessed.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPrecompileCrossReferenceService
    {
        IEnumerable<ICrossReferenceNode> GetSignatureCrossReferences(int nSignaturePrecompileId);

        IEnumerable<ICrossReferenceNode> GetVariableCrossReferences(int nSignaturePrecompileId, int nVariablePrecompileId);
    }
}
