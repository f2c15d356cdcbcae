// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ConversionException : Exception
    {
        public ConversionException() { }

        public ConversionException(string message) : base(message) { }

        public ConversionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
