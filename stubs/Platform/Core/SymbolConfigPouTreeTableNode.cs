// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigPouTreeTableNode
    {
        public object SignatureFromCompiler { get; set; }

        public ISignature Signature { get; set; }
    }
}
