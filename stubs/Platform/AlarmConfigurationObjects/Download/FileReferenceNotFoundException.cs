// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    public class FileReferenceNotFoundException : System.Exception
    {
        public FileReferenceNotFoundException() { }

        public FileReferenceNotFoundException(string message) : base(message) { }

        public FileReferenceNotFoundException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
