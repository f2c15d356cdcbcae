// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class DeviceNoMoreChannelsException : Exception
    {
        public DeviceNoMoreChannelsException() { }

        public DeviceNoMoreChannelsException(string message) : base(message) { }

        public DeviceNoMoreChannelsException(string message, Exception innerException) : base(message, innerException) { }
    }
}
