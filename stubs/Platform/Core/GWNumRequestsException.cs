// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GWNumRequestsException : Exception
    {
        public GWNumRequestsException() { }

        public GWNumRequestsException(string message) : base(message) { }

        public GWNumRequestsException(string message, Exception innerException) : base(message, innerException) { }
    }
}
