using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Looks up the configuration the editor stored: a configured signature by its object guid or
    /// name, a configured variable by name. Executables are configured as members named with
    /// "()" after the name.
    /// </summary>
    internal sealed class SymbolConfigSignatureTable
    {
        private readonly IList<ISymbolConfigSignature> _signatures;

        internal SymbolConfigSignatureTable(IList<ISymbolConfigSignature> signatures)
        {
            _signatures = signatures ?? new List<ISymbolConfigSignature>();
        }

        /// <summary>Whether the lookups found configured types that changed since they were stored.</summary>
        internal bool TypesWereModified { get; private set; }

        /// <summary>Stores the configuration as it was used into the object's list.</summary>
        internal void UpdateCollection(IList<ISymbolConfigSignature> target)
        {
            if (ReferenceEquals(target, _signatures))
                return;
            var used = _signatures.ToList();
            target.Clear();
            foreach (ISymbolConfigSignature signature in used)
                target.Add(signature);
        }

        internal ISymbolConfigSignature FindSymbolSignature(ISignature signature)
        {
            return _signatures.FirstOrDefault(s => s.SignatureGuid != Guid.Empty && s.SignatureGuid == signature.ObjectGuid)
                ?? _signatures.FirstOrDefault(s => string.Equals(s.Name, signature.OrgName, StringComparison.OrdinalIgnoreCase));
        }

        internal ISymbolConfigVariable FindSymbolVariable(ISymbolConfigSignature signatureNode, IVariable variable)
        {
            return signatureNode.Variables.FirstOrDefault(v => string.Equals(v.Name, variable.OrgName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A matcher for the configured members of the signature whose names end with the suffix
        /// (the suffix left away), or null when the signature has none.
        /// </summary>
        internal Func<string, bool> GetMemberMatcher(ISignature signature, string suffix)
        {
            ISymbolConfigSignature node = FindSymbolSignature(signature);
            if (node == null)
                return null;
            var names = new HashSet<string>(node.Variables.Where(v => v.Name.EndsWith(suffix, StringComparison.Ordinal))
                .Select(v => v.Name.Substring(0, v.Name.Length - suffix.Length)), StringComparer.OrdinalIgnoreCase);
            if (names.Count == 0)
                return null;
            return names.Contains;
        }
    }
}
