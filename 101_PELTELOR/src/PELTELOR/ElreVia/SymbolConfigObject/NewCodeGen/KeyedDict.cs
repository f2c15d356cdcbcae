/*
 * Wraps a Dictionary whose key is usually derived from the value by the function given at
 * construction. An explicit-key Add is also available. Lookups, removal and enumeration pass
 * straight to the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>A dictionary of values by a key that each value gives itself.</summary>
    internal sealed class KeyedDict<TKey, TValue> : IEnumerable<TValue>
    {
        private readonly Func<TValue, TKey> _keyOf;
        private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();

        internal KeyedDict(Func<TValue, TKey> keyOf)
        {
            _keyOf = keyOf;
        }

        internal int Count
        {
            get { return _values.Count; }
        }

        internal IEnumerable<TValue> Values
        {
            get { return _values.Values; }
        }

        internal void Add(TValue value)
        {
            // Dictionary.Add throws ArgumentException when the derived key is already present, and
            // ArgumentNullException when it is null.
            _values.Add(_keyOf(value), value);
        }

        internal void Add(TKey key, TValue value)
        {
            // The key given here need not equal what _keyOf would give, so later lookups must use
            // this same key.
            _values.Add(key, value);
        }

        internal bool TryGetValue(TKey key, out TValue value)
        {
            return _values.TryGetValue(key, out value);
        }

        internal bool Remove(TKey key)
        {
            return _values.Remove(key);
        }

        /// <summary>
        /// Enumerates the values in the dictionary's order, which is not a guaranteed insertion
        /// order.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator()
        {
            return _values.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
