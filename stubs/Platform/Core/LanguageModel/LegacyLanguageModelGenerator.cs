// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LegacyLanguageModelGenerator
    {
        public bool IsDataTypeVariableWithSymbolicAccess(ICompileContext comcon, ISignature2 sign, IVariable3 variable, SymbolConfigSignatureTable datatypeSignsTable, out object keyMode)
        {
            throw new NotImplementedException();
        }

        public void AddMessage(string msgtext, ISignature2 sign, object variable, object warning)
        {
            throw new NotImplementedException();
        }
    }
}
