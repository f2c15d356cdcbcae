// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class EndOfBufferException : System.Exception
    {
        public EndOfBufferException() { }

        public EndOfBufferException(string message) : base(message) { }

        public EndOfBufferException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
