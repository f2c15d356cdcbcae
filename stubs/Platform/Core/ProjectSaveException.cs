// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectSaveException : System.Exception
    {
        public ProjectSaveException() { }

        public ProjectSaveException(string message) : base(message) { }

        public ProjectSaveException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
