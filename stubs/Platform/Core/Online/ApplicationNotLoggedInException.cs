// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class ApplicationNotLoggedInException : System.Exception
    {
        public ApplicationNotLoggedInException() { }

        public ApplicationNotLoggedInException(string message) : base(message) { }

        public ApplicationNotLoggedInException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
