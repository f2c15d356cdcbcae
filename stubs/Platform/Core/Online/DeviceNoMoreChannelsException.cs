// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class DeviceNoMoreChannelsException : System.Exception
    {
        public DeviceNoMoreChannelsException() { }

        public DeviceNoMoreChannelsException(string message) : base(message) { }

        public DeviceNoMoreChannelsException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
