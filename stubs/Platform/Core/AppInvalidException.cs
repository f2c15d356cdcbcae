// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AppInvalidException : Exception
    {
        public AppInvalidException() { }

        public AppInvalidException(string message) : base(message) { }

        public AppInvalidException(string message, Exception innerException) : base(message, innerException) { }
        public AppInvalidException(string message, string stApplicationName) : base(message) { ApplicationName = stApplicationName; }
        public string ApplicationName { get; private set; }
    }
}
