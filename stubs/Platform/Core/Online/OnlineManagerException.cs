// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineManagerException : Exception
    {
        public OnlineManagerException() { }

        public OnlineManagerException(string message) : base(message) { }

        public OnlineManagerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
