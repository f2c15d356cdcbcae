// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public class LocalizationContent
    {
        public static object UI { get; set; }

        public static object AllComments { get; set; }

        public static object Comments { get; set; }

        public static object StringLiterals { get; set; }

        public static object AllIdentifiers { get; set; }

        public static object StringConstants { get; set; }
        public bool HasFlag(object stringLiterals)
        {
            throw new NotImplementedException();
        }
    }
}
