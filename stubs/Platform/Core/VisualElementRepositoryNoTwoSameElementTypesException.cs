// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryNoTwoSameElementTypesException : System.Exception
    {
        public VisualElementRepositoryNoTwoSameElementTypesException() { }

        public VisualElementRepositoryNoTwoSameElementTypesException(string message) : base(message) { }

        public VisualElementRepositoryNoTwoSameElementTypesException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
