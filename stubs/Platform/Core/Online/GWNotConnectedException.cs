// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class GWNotConnectedException : System.Exception
    {
        public GWNotConnectedException() { }

        public GWNotConnectedException(string message) : base(message) { }

        public GWNotConnectedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
