// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class DeviceConnectionTerminatedException : Exception
    {
        public DeviceConnectionTerminatedException() { }

        public DeviceConnectionTerminatedException(string message) : base(message) { }

        public DeviceConnectionTerminatedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
