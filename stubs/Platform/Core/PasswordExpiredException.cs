// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PasswordExpiredException : System.Exception
    {
        public PasswordExpiredException() { }

        public PasswordExpiredException(string message) : base(message) { }

        public PasswordExpiredException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
