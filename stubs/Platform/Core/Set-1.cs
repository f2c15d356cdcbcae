// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class Set<T>
    {
        public Set()
        {
        }

        public Set(IEnumerable<string> filteredKeys)
        {
        }
        public bool Contains(T stMessageKey)
        {
            throw new NotImplementedException();
        }

        public void Add(T handle)
        {
            throw new NotImplementedException();
        }
    }
}
