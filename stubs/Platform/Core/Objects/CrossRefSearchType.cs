// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class CrossRefSearchType
    {
        public static object Symbol { get; set; }

        public static object Variable { get; set; }

        public static CrossRefSearchType Exact { get; set; }

        public static object Access { get; set; }

        public static object All { get; set; }

        public static object InActiveConfiguration { get; set; }

        public static CrossRefSearchType MATCHED { get; set; }

        public static CrossRefSearchType UNMATCHED { get; set; }
        public bool HasFlag(object inActiveConfiguration)
        {
            throw new NotImplementedException();
        }
    }
}
