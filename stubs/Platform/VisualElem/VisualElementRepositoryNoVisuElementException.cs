// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementRepositoryNoVisuElementException : System.Exception
    {
        public VisualElementRepositoryNoVisuElementException() { }

        public VisualElementRepositoryNoVisuElementException(string message) : base(message) { }

        public VisualElementRepositoryNoVisuElementException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
