// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class LRUCache<T1, T2>
    {
        public void Add(T2 pou, T2 pou1)
        {
            throw new NotImplementedException();
        }

        public bool TryGetValue(T2 pou, out T2 throwAway)
        {
            throw new NotImplementedException();
        }
    }
}
