// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigPouTreeTableNode
    {
        public object SignatureFromCompiler { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; set; }
    }
}
