// Stand-in for the platform's Utilities assembly: a sequence copied into an LList.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public static class LListExtensions
    {
        public static LList<T> ToLList<T>(this IEnumerable<T> source)
        {
            return new LList<T>(source);
        }
    }
}
