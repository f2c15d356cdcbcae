// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class SearchEntry
    {
        public SearchEntry(ISignature6 signatureHit, IVariable4 variableHit)
        {
        }
        public IVariable Variable { get; set; }

        public ISignature Signature { get; set; }

        public bool HasInstancePath { get; set; }

        public Tuple<int, int>[] InstancePath { get; set; }

        public object VariablePrecompileId { get; set; }

        public object SignaturePrecompileId { get; set; }
    }
}
