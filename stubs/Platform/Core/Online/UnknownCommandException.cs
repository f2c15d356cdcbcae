// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class UnknownCommandException : System.Exception
    {
        public UnknownCommandException() { }

        public UnknownCommandException(string message) : base(message) { }

        public UnknownCommandException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
