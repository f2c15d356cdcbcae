/*
 * Keeps top-level signatures both in a list, for insertion-order enumeration, and in a dictionary
 * keyed by their compiler signature, for lookup. Add is the only way in, so the two always hold
 * the same entries.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>The exported top level signatures in the order they were added, found by their compiler signature.</summary>
    internal sealed class KeyedSignatureList : IEnumerable<AbstractTopLevelSignature>
    {
        private readonly List<AbstractTopLevelSignature> _list = new List<AbstractTopLevelSignature>();
        private readonly Dictionary<ISignature, AbstractTopLevelSignature> _bySignature = new Dictionary<ISignature, AbstractTopLevelSignature>();

        internal int Count
        {
            get { return _list.Count; }
        }

        internal void Add(AbstractTopLevelSignature topLevelSignature)
        {
            // The dictionary is filled first. A duplicate signature then throws before the list
            // changes, which keeps the two in step.
            _bySignature.Add(topLevelSignature.Signature, topLevelSignature);
            _list.Add(topLevelSignature);
        }

        internal bool TryGetValue(ISignature signature, out AbstractTopLevelSignature topLevelSignature)
        {
            // Lookup uses the dictionary's default equality on ISignature.
            return _bySignature.TryGetValue(signature, out topLevelSignature);
        }

        public IEnumerator<AbstractTopLevelSignature> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
