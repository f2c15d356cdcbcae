// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GWException : Exception
    {
        public GWException() { }

        public GWException(string message) : base(message) { }

        public GWException(string message, Exception innerException) : base(message, innerException) { }
    }
}
