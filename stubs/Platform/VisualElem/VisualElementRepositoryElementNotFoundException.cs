// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementRepositoryElementNotFoundException : System.Exception
    {
        public VisualElementRepositoryElementNotFoundException() { }

        public VisualElementRepositoryElementNotFoundException(string message) : base(message) { }

        public VisualElementRepositoryElementNotFoundException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
