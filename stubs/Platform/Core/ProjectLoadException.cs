// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectLoadException : System.Exception
    {
        public ProjectLoadException() { }

        public ProjectLoadException(string message) : base(message) { }

        public ProjectLoadException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
