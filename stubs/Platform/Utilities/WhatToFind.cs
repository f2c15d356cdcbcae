// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class WhatToFind
    {
        public static object findSmallestExpression { get; set; }

        public static object EXPRESSION { get; set; }

        public static object Identifier { get; set; }

        public static object Expression { get; set; }

        public static object expression { get; set; }
        public static object IdentifierResolvingTypes { get; set; }

        public static object Variable { get; set; }

        public static object ProgramPart { get; set; }

        public static object AssignmentExpression { get; set; }
    }
}
