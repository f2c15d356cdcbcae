// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class DeviceConnectionTerminatedException : System.Exception
    {
        public DeviceConnectionTerminatedException() { }

        public DeviceConnectionTerminatedException(string message) : base(message) { }

        public DeviceConnectionTerminatedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
