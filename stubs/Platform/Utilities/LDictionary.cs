// Stand-in for the platform's Utilities assembly: a plain generic dictionary.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public LDictionary() { }
        public LDictionary(int capacity) : base(capacity) { }
        public LDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
        public LDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
        public LDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }

        public void ChangeKey(TKey oldId, TKey newId)
        {
            throw new System.NotImplementedException();
        }
    }
}
