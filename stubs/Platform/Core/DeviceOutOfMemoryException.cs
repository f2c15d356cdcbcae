// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceOutOfMemoryException : Exception
    {
        public DeviceOutOfMemoryException() { }

        public DeviceOutOfMemoryException(string message) : base(message) { }

        public DeviceOutOfMemoryException(string message, Exception innerException) : base(message, innerException) { }
    }
}
