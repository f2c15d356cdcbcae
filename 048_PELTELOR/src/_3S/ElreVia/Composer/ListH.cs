/*
 * Small sequence helpers: Create copies any sequence into a new List, and ToStr renders one as "[
 * a, b ]" from each element's ToString, giving "[  ]" when empty.
 */
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Composer
{
    internal static class ListH
    {
        public static List<T> Create<T>(IEnumerable<T> e)
        {
            return new List<T>(e);
        }

        public static string ToStr<T>(IEnumerable<T> ts)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[ ");
            bool fFirst = true;
            foreach (T t in ts)
            {
                if (fFirst) fFirst = false;
                else sb.Append(", ");
                sb.Append(t.ToString());
            }
            sb.Append(" ]");
            return sb.ToString();
        }
    }
}
