/*
 * Reports configured POUs and variables that have no counterpart among the compiled signatures.
 * Check is a lazy iterator, so nothing runs until it is enumerated, and each enumeration checks
 * again. Every problem is returned as a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>Compares the configuration of the symbol configuration with the compiled signatures.</summary>
    internal sealed class SymbolConfigConsistencyChecker
    {
        private readonly SymbolConfigObject _instance;
        private readonly IList<ISignature> _compiledSignatures;

        internal SymbolConfigConsistencyChecker(SymbolConfigObject instance, IList<ISignature> compiledSignatures)
        {
            _instance = instance;
            _compiledSignatures = compiledSignatures;
        }

        internal IEnumerable<SymbolConfigConsistencyProblem> Check()
        {
            foreach (ISymbolConfigSignature configured in _instance.SelectedSignatures)
            {
                // POUs match by OrgName ignoring case, and the first match wins. A configured
                // "plc_prg" therefore matches a compiled "PLC_PRG".
                ISignature compiled = _compiledSignatures.FirstOrDefault(s => string.Equals(s.OrgName, configured.Name, StringComparison.OrdinalIgnoreCase));
                if (compiled == null)
                {
                    yield return new SymbolConfigConsistencyProblem(string.Format("The configured POU '{0}' does not exist.", configured.Name), Severity.Warning);
                    // A missing POU yields a single warning, and its variables are not checked.
                    continue;
                }
                foreach (ISymbolConfigVariable variable in configured.Variables)
                {
                    // Entries ending in "()" are skipped, so only plain variables are looked up.
                    if (variable.Name.EndsWith("()", StringComparison.Ordinal))
                        continue;
                    // The compiled signature's indexer is used, and a null result means the
                    // variable is missing.
                    if (compiled[variable.Name] == null)
                        yield return new SymbolConfigConsistencyProblem(string.Format("The configured variable '{0}.{1}' does not exist.", configured.Name, variable.Name), Severity.Warning);
                }
            }
        }
    }
}
