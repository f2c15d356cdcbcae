// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class DeviceNotConnectedException : Exception
    {
        public DeviceNotConnectedException() { }

        public DeviceNotConnectedException(string message) : base(message) { }

        public DeviceNotConnectedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
