// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AuthenticationFailedException : Exception
    {
        public AuthenticationFailedException() { }

        public AuthenticationFailedException(string message) : base(message) { }

        public AuthenticationFailedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
