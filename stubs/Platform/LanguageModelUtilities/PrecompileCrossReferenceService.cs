// Stand-in for the platform's precompile cross reference service: the precompiler records the
// accesses of each signature and variable; the language model stand-in precompiles nothing, so
// there are none.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IPrecompileCrossReferenceService")]
    public class PrecompileCrossReferenceService : IPrecompileCrossReferenceService
    {
        public IEnumerable<ICrossReferenceNode> GetSignatureCrossReferences(int nSignaturePrecompileId)
        {
            return new ICrossReferenceNode[0];
        }

        public IEnumerable<ICrossReferenceNode> GetVariableCrossReferences(int nSignaturePrecompileId, int nVariablePrecompileId)
        {
            return new ICrossReferenceNode[0];
        }
    }
}
