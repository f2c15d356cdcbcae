// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class DeviceNotConnectedException : System.Exception
    {
        public DeviceNotConnectedException() { }

        public DeviceNotConnectedException(string message) : base(message) { }

        public DeviceNotConnectedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
