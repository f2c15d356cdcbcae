// Stand-in for the platform's Utilities assembly: array helpers.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public static class ArrayHelper
    {
        /// <summary>True when both are null, or have the same length and equal elements.</summary>
        public static bool Equals<T>(T[] a, T[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; i++)
                if (!comparer.Equals(a[i], b[i]))
                    return false;
            return true;
        }
    }
}
