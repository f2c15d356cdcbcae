// Stand-in for the platform's Utilities (declared from what its callers use): a sequence into a list.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public static class LListExtensions
    {
        public static LList<T> ToLList<T>(this IEnumerable<T> sequence)
        {
            return new LList<T>(sequence);
        }
    }
}
