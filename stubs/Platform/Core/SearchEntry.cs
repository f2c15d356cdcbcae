// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SearchEntry
    {
        public SearchEntry(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signatureHit, PELTELOR.ElreVia.Core.LanguageModel.IVariable4 variableHit)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; set; }

        public bool HasInstancePath { get; set; }

        public System.Tuple<int, int>[] InstancePath { get; set; }

        public object VariablePrecompileId { get; set; }

        public object SignaturePrecompileId { get; set; }
    }
}
