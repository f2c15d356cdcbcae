// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class MultiDimensionalArraysNotSupportedException : Exception
    {
        public MultiDimensionalArraysNotSupportedException() { }

        public MultiDimensionalArraysNotSupportedException(string message) : base(message) { }

        public MultiDimensionalArraysNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
