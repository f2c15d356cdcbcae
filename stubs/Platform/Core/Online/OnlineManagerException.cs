// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineManagerException : System.Exception
    {
        public OnlineManagerException() { }

        public OnlineManagerException(string message) : base(message) { }

        public OnlineManagerException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
