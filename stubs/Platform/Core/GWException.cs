// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GWException : System.Exception
    {
        public GWException() { }

        public GWException(string message) : base(message) { }

        public GWException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
