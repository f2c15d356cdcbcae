// Stand-in for the platform (declared from what its callers use): a set of distinct items.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class Set<T> : HashSet<T>
    {
        public Set()
        {
        }

        public Set(IEnumerable<T> items) : base(items)
        {
        }
    }
}
