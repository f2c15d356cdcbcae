// Stand-in for the platform: a read-only view of a dictionary (writes throw).
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationComposer
{
    public class DictRO<T1, T2> : IDictionary<T1, T2>
    {
        private readonly IDictionary<T1, T2> _dict;

        public DictRO(IDictionary<T1, T2> dict)
        {
            _dict = dict;
        }

        public T2 this[T1 key]
        {
            get { return _dict[key]; }
            set { throw new NotSupportedException(); }
        }

        public ICollection<T1> Keys { get { return _dict.Keys; } }

        public ICollection<T2> Values { get { return _dict.Values; } }

        public int Count { get { return _dict.Count; } }

        public bool IsReadOnly { get { return true; } }

        public void Add(T1 key, T2 value) { throw new NotSupportedException(); }

        public void Add(KeyValuePair<T1, T2> item) { throw new NotSupportedException(); }

        public void Clear() { throw new NotSupportedException(); }

        public bool Contains(KeyValuePair<T1, T2> item) { return _dict.Contains(item); }

        public bool ContainsKey(T1 key) { return _dict.ContainsKey(key); }

        public void CopyTo(KeyValuePair<T1, T2>[] array, int arrayIndex) { _dict.CopyTo(array, arrayIndex); }

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator() { return _dict.GetEnumerator(); }

        public bool Remove(T1 key) { throw new NotSupportedException(); }

        public bool Remove(KeyValuePair<T1, T2> item) { throw new NotSupportedException(); }

        public bool TryGetValue(T1 key, out T2 value) { return _dict.TryGetValue(key, out value); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
