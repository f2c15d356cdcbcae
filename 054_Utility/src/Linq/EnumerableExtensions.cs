namespace Utility.Linq
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Query helpers over sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>The elements ordered by the comparer.</summary>
        public static IOrderedEnumerable<T> OrderBy<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            return source.OrderBy(item => item, comparer);
        }

        /// <summary>The elements that are not null.</summary>
        public static IEnumerable<T> WhereIsNotNull<T>(this IEnumerable<T> source)
            where T : class
        {
            return source.Where(item => item != null);
        }
    }
}
