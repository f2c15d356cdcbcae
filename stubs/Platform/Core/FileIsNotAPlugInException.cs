// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FileIsNotAPlugInException : System.Exception
    {
        public FileIsNotAPlugInException() { }

        public FileIsNotAPlugInException(string message) : base(message) { }

        public FileIsNotAPlugInException(string message, System.Exception innerException) : base(message, innerException) { }
        public object Reason { get; set; }
    }
}
