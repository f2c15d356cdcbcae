// Stand-in for the platform's Utilities assembly: a plain hash set.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LHashSet<T> : HashSet<T>
    {
        public LHashSet() { }
        public LHashSet(IEnumerable<T> collection) : base(collection) { }
        public LHashSet(IEqualityComparer<T> comparer) : base(comparer) { }
    }
}
