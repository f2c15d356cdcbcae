// Stand-in for the platform's utilities: a typed dictionary over a Hashtable (reads and writes go
// to the table).
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class DictAdaptor<T1, T2> : IDictionary<T1, T2>
    {
        private readonly Hashtable _table;

        public DictAdaptor(Hashtable table)
        {
            _table = table;
        }

        public T2 this[T1 key]
        {
            get
            {
                if (!_table.ContainsKey(key))
                    throw new KeyNotFoundException();
                return (T2)_table[key];
            }
            set { _table[key] = value; }
        }

        public ICollection<T1> Keys { get { List<T1> l = new List<T1>(); foreach (object k in _table.Keys) l.Add((T1)k); return l; } }

        public ICollection<T2> Values { get { List<T2> l = new List<T2>(); foreach (object v in _table.Values) l.Add((T2)v); return l; } }

        public int Count { get { return _table.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(T1 key, T2 value) { _table.Add(key, value); }

        public void Add(KeyValuePair<T1, T2> item) { _table.Add(item.Key, item.Value); }

        public void Clear() { _table.Clear(); }

        public bool Contains(KeyValuePair<T1, T2> item) { return _table.ContainsKey(item.Key) && Equals(_table[item.Key], item.Value); }

        public bool ContainsKey(T1 key) { return _table.ContainsKey(key); }

        public void CopyTo(KeyValuePair<T1, T2>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<T1, T2> kv in this)
                array[arrayIndex++] = kv;
        }

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator()
        {
            foreach (DictionaryEntry e in _table)
                yield return new KeyValuePair<T1, T2>((T1)e.Key, (T2)e.Value);
        }

        public bool Remove(T1 key)
        {
            bool b = _table.ContainsKey(key);
            _table.Remove(key);
            return b;
        }

        public bool Remove(KeyValuePair<T1, T2> item) { return Contains(item) && Remove(item.Key); }

        public bool TryGetValue(T1 key, out T2 value)
        {
            if (_table.ContainsKey(key))
            {
                value = (T2)_table[key];
                return true;
            }
            value = default(T2);
            return false;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
