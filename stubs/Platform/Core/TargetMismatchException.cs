// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class TargetMismatchException : Exception
    {
        public TargetMismatchException() { }

        public TargetMismatchException(string message) : base(message) { }

        public TargetMismatchException(string message, Exception innerException) : base(message, innerException) { }

        public class MismatchReason
        {
            public static object VersionMismatch { get; set; }

            public static object IdMismatch { get; set; }

            public static object TypeMismatch { get; set; }
        }
    }
}
