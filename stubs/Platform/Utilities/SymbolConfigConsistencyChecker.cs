// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigConsistencyChecker
    {
        public SymbolConfigConsistencyChecker(object instance, System.Collections.Generic.IList<PELTELOR.ElreVia.Core.LanguageModel.ISignature> compiledSignatures)
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.SymbolConfigConsistencyProblem> Check()
        {
            throw new System.NotImplementedException();
        }
    }
}
