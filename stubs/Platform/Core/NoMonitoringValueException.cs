// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NoMonitoringValueException : Exception
    {
        public NoMonitoringValueException() { }

        public NoMonitoringValueException(string message) : base(message) { }

        public NoMonitoringValueException(string message, Exception innerException) : base(message, innerException) { }
    }
}
