// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AuthenticationFailedException : System.Exception
    {
        public AuthenticationFailedException() { }

        public AuthenticationFailedException(string message) : base(message) { }

        public AuthenticationFailedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
