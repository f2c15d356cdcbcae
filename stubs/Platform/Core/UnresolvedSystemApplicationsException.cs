// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UnresolvedSystemApplicationsException : System.Exception
    {
        public UnresolvedSystemApplicationsException() { }

        public UnresolvedSystemApplicationsException(string message) : base(message) { }

        public UnresolvedSystemApplicationsException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
