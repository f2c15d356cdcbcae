// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigSignatureTable
    {
        public SymbolConfigSignatureTable(object selectedSignatures)
        {
        }
        public bool TypesWereModified { get; set; }

        public void CheckModifiedSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 sign, PELTELOR.ElreVia.Core.LanguageModel.IVariable3 variable)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Utilities.ISymbolConfigVariable FindSymbolVariable(PELTELOR.ElreVia.Utilities.ISymbolConfigSignature signatureNode, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Utilities.ISymbolConfigSignature FindSymbolSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
        {
            throw new System.NotImplementedException();
        }

        public object GetMemberMatcher(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature, string arg1)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateCollection(object selectedTypes)
        {
            throw new System.NotImplementedException();
        }
    }
}
