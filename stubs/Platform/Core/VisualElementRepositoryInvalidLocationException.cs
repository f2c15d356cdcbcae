// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryInvalidLocationException : System.Exception
    {
        public VisualElementRepositoryInvalidLocationException() { }

        public VisualElementRepositoryInvalidLocationException(string message) : base(message) { }

        public VisualElementRepositoryInvalidLocationException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
