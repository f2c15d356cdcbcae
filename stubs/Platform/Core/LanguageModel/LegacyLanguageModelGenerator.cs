// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LegacyLanguageModelGenerator
    {
        public bool IsDataTypeVariableWithSymbolicAccess(PELTELOR.ElreVia.Core.LanguageModel.ICompileContext comcon, PELTELOR.ElreVia.Core.LanguageModel.ISignature2 sign, PELTELOR.ElreVia.Core.LanguageModel.IVariable3 variable, PELTELOR.ElreVia.Utilities.SymbolConfigSignatureTable datatypeSignsTable, out object keyMode)
        {
            throw new System.NotImplementedException();
        }

        public void AddMessage(string msgtext, PELTELOR.ElreVia.Core.LanguageModel.ISignature2 sign, object variable, object warning)
        {
            throw new System.NotImplementedException();
        }
    }
}
