// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// The indexer, ContainsKey, Add and TryGetValue throw NotImplementedException in this stub,
    /// unlike the platform's.
    /// </summary>
    public class LDictionaryCI<T>
    {
        public LDictionaryCI()
        {
        }
        public object Values { get; set; }

        public T this[object stJump]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool ContainsKey(object stJump)
        {
            throw new NotImplementedException();
        }

        public void Add(T value, T labels)
        {
            throw new NotImplementedException();
        }

        public bool TryGetValue(string stAction, out T actAssoc)
        {
            throw new NotImplementedException();
        }
    }
}
