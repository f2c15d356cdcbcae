// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ComparisonFlags
    {
        public static object IgnoreWhitespace { get; set; }

        public static object IgnoreComments { get; set; }

        public static object IgnoreProperties { get; set; }

        public static object DoNotIgnoreRenames { get; set; }

        public static object ObjectTypesHiddenInStandardMode { get; set; }

        public static object ObjectTypesFromNonPersistentLibraries { get; set; }
        public bool HasFlag(object objectTypesFromNonPersistentLibraries)
        {
            throw new NotImplementedException();
        }
    }
}
