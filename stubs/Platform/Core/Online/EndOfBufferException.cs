// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class EndOfBufferException : Exception
    {
        public EndOfBufferException() { }

        public EndOfBufferException(string message) : base(message) { }

        public EndOfBufferException(string message, Exception innerException) : base(message, innerException) { }
    }
}
