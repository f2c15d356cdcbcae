// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmClassNotFoundException : Exception
    {
        public AlarmClassNotFoundException() { }

        public AlarmClassNotFoundException(string message) : base(message) { }

        public AlarmClassNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
