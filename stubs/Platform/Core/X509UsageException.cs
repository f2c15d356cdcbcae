// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class X509UsageException : System.Exception
    {
        public X509UsageException() { }

        public X509UsageException(string message) : base(message) { }

        public X509UsageException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
