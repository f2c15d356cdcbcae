// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ConnectionLostException : System.Exception
    {
        public ConnectionLostException() { }

        public ConnectionLostException(string message) : base(message) { }

        public ConnectionLostException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
