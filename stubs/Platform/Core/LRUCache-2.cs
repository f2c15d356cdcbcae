// Stand-in for the platform's LRU cache (declared from what its callers use): keeps the most
// recently added keys, at most Capacity of them; adding beyond that drops the least recent one.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core
{
    public class LRUCache<T1, T2>
    {
        private readonly LinkedList<KeyValuePair<T1, T2>> _entries = new LinkedList<KeyValuePair<T1, T2>>();

        public LRUCache() : this(10)
        {
        }

        public LRUCache(int nCapacity)
        {
            Capacity = nCapacity;
        }

        public int Capacity { get; private set; }

        /// <summary>The keys, the most recent first.</summary>
        public ICollection<T1> Keys
        {
            get { return _entries.Select(e => e.Key).ToList(); }
        }

        public int Count
        {
            get { return _entries.Count; }
        }

        /// <summary>Adds (or refreshes) the entry as the most recent one.</summary>
        public void Add(T1 key, T2 value)
        {
            Remove(key);
            _entries.AddFirst(new KeyValuePair<T1, T2>(key, value));
            while (_entries.Count > Capacity)
                _entries.RemoveLast();
        }

        public bool Remove(T1 key)
        {
            var node = Find(key);
            if (node == null)
                return false;
            _entries.Remove(node);
            return true;
        }

        public bool TryGetValue(T1 key, out T2 value)
        {
            var node = Find(key);
            value = node == null ? default(T2) : node.Value.Value;
            return node != null;
        }

        private LinkedListNode<KeyValuePair<T1, T2>> Find(T1 key)
        {
            for (var node = _entries.First; node != null; node = node.Next)
            {
                if (EqualityComparer<T1>.Default.Equals(node.Value.Key, key))
                    return node;
            }
            return null;
        }
    }
}
