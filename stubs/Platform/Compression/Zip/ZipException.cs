// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipException : System.Exception
    {
        public ZipException() { }

        public ZipException(string message) : base(message) { }

        public ZipException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
