// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public class TlsCommunicationException : System.Exception
    {
        public TlsCommunicationException() { }

        public TlsCommunicationException(string message) : base(message) { }

        public TlsCommunicationException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
