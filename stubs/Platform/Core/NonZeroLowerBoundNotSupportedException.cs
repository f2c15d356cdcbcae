// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NonZeroLowerBoundNotSupportedException : Exception
    {
        public NonZeroLowerBoundNotSupportedException() { }

        public NonZeroLowerBoundNotSupportedException(string message) : base(message) { }

        public NonZeroLowerBoundNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
