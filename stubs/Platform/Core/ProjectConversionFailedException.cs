// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectConversionFailedException : System.Exception
    {
        public ProjectConversionFailedException() { }

        public ProjectConversionFailedException(string message) : base(message) { }

        public ProjectConversionFailedException(string message, System.Exception innerException) : base(message, innerException) { }
        public bool Partially { get; set; }
    }
}
