// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class GWNotConnectedException : Exception
    {
        public GWNotConnectedException() { }

        public GWNotConnectedException(string message) : base(message) { }

        public GWNotConnectedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
