// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class InvalidVarRefException : Exception
    {
        public InvalidVarRefException() { }

        public InvalidVarRefException(string message) : base(message) { }

        public InvalidVarRefException(string message, Exception innerException) : base(message, innerException) { }
    }
}
