// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class PasswordExpiredException : Exception
    {
        public PasswordExpiredException() { }

        public PasswordExpiredException(string message) : base(message) { }

        public PasswordExpiredException(string message, Exception innerException) : base(message, innerException) { }
    }
}
