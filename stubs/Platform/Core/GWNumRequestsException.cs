// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GWNumRequestsException : System.Exception
    {
        public GWNumRequestsException() { }

        public GWNumRequestsException(string message) : base(message) { }

        public GWNumRequestsException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
