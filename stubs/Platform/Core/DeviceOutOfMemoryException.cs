// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceOutOfMemoryException : System.Exception
    {
        public DeviceOutOfMemoryException() { }

        public DeviceOutOfMemoryException(string message) : base(message) { }

        public DeviceOutOfMemoryException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
