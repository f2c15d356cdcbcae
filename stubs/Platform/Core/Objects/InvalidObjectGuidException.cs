// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class InvalidObjectGuidException : Exception
    {
        public InvalidObjectGuidException() { }

        public InvalidObjectGuidException(string message) : base(message) { }

        public InvalidObjectGuidException(string message, Exception innerException) : base(message, innerException) { }
    }
}
