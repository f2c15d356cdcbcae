// Stand-in for the platform's Utilities assembly: sequences joined where either may be null.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public static class EnumerableExtensions
    {
        /// <summary>The items of <paramref name="first"/> then those of <paramref name="second"/>; a null sequence counts as empty.</summary>
        public static IEnumerable<T> ConcatNullable<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return (first ?? Enumerable.Empty<T>()).Concat(second ?? Enumerable.Empty<T>());
        }
    }
}
