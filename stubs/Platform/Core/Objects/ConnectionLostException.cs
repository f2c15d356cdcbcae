// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ConnectionLostException : Exception
    {
        public ConnectionLostException() { }

        public ConnectionLostException(string message) : base(message) { }

        public ConnectionLostException(string message, Exception innerException) : base(message, innerException) { }
    }
}
