// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RecipeOperationCanceledException : System.Exception
    {
        public RecipeOperationCanceledException() { }

        public RecipeOperationCanceledException(string message) : base(message) { }

        public RecipeOperationCanceledException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
