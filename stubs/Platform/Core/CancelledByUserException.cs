// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CancelledByUserException : System.Exception
    {
        public CancelledByUserException() { }

        public CancelledByUserException(string message) : base(message) { }

        public CancelledByUserException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
