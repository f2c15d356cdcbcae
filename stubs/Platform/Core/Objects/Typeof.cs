// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class Typeof
    {
        public static Type Strings { get; set; }

        public static IIOrderedSubObjects IOrderedSubObjects { get; set; }

        public static IIMergeableObject IMergeableObject { get; set; }

        public static IITransientObject ITransientObject { get; set; }
        public static IIFolderObject IFolderObject { get; set; }
    }
}
