// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigSignatureTable
    {
        public SymbolConfigSignatureTable(object selectedSignatures)
        {
        }
        public bool TypesWereModified { get; set; }

        public void CheckModifiedSignature(ISignature2 sign, IVariable3 variable)
        {
            throw new NotImplementedException();
        }

        public ISymbolConfigVariable FindSymbolVariable(ISymbolConfigSignature signatureNode, IVariable variable)
        {
            throw new NotImplementedException();
        }

        public ISymbolConfigSignature FindSymbolSignature(ISignature signature)
        {
            throw new NotImplementedException();
        }

        public object GetMemberMatcher(ISignature6 signature, string arg1)
        {
            throw new NotImplementedException();
        }

        public void UpdateCollection(object selectedTypes)
        {
            throw new NotImplementedException();
        }
    }
}
