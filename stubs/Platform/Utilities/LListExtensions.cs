// Stand-in for the platform's Utilities assembly: a sequence copied into a list.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public static class LListExtensions
    {
        public static LList<T> ToLList<T>(this IEnumerable<T> items)
        {
            return new LList<T>(items);
        }
    }
}
