// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CancelledByUserException : Exception
    {
        public CancelledByUserException() { }

        public CancelledByUserException(string message) : base(message) { }

        public CancelledByUserException(string message, Exception innerException) : base(message, innerException) { }
    }
}
