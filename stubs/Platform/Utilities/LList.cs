// Stand-in for the platform's Utilities assembly: a plain generic list.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LList<T> : List<T>
    {
        public LList() { }
        public LList(int capacity) : base(capacity) { }
        public LList(IEnumerable<T> collection) : base(collection) { }

        /// <summary>A new list of the count items from the index on.</summary>
        public new LList<T> GetRange(int index, int count)
        {
            return new LList<T>(base.GetRange(index, count));
        }

        /// <summary>The items, read only.</summary>
        public System.Collections.Generic.IEnumerable<T> ToReadonlyList()
        {
            return AsReadOnly();
        }
    }
}
