// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigConsistencyChecker
    {
        public SymbolConfigConsistencyChecker(object instance, IList<ISignature> compiledSignatures)
        {
        }
        public IEnumerable<SymbolConfigConsistencyProblem> Check()
        {
            throw new NotImplementedException();
        }
    }
}
