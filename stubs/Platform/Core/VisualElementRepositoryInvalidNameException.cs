// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryInvalidNameException : System.Exception
    {
        public VisualElementRepositoryInvalidNameException() { }

        public VisualElementRepositoryInvalidNameException(string message) : base(message) { }

        public VisualElementRepositoryInvalidNameException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
