// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InvalidProjectHandleException : System.Exception
    {
        public InvalidProjectHandleException() { }

        public InvalidProjectHandleException(string message) : base(message) { }

        public InvalidProjectHandleException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
