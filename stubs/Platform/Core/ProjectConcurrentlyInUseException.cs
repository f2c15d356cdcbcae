// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectConcurrentlyInUseException : System.Exception
    {
        public ProjectConcurrentlyInUseException() { }

        public ProjectConcurrentlyInUseException(string message) : base(message) { }

        public ProjectConcurrentlyInUseException(string message, System.Exception innerException) : base(message, innerException) { }
        public bool Handled { get; set; }
    }
}
