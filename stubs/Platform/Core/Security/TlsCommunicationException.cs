// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Security
{
    public class TlsCommunicationException : Exception
    {
        public TlsCommunicationException() { }

        public TlsCommunicationException(string message) : base(message) { }

        public TlsCommunicationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
