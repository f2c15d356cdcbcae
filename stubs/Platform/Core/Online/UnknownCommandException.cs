// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class UnknownCommandException : Exception
    {
        public UnknownCommandException() { }

        public UnknownCommandException(string message) : base(message) { }

        public UnknownCommandException(string message, Exception innerException) : base(message, innerException) { }
        public UnknownCommandException(string message, bool bUnknownCommandGroup) : base(message) { UnknownCommandGroup = bUnknownCommandGroup; }
        public bool UnknownCommandGroup { get; private set; }
    }
}
