// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AppInvalidException : System.Exception
    {
        public AppInvalidException() { }

        public AppInvalidException(string message) : base(message) { }

        public AppInvalidException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
