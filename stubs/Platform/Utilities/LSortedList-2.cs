// Stand-in for the platform's Utilities: a sorted dictionary.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LSortedList<T1, T2> : SortedList<T1, T2>
    {
        public LSortedList()
        {
        }

        public LSortedList(IComparer<T1> comparer)
            : base(comparer)
        {
        }
    }
}
