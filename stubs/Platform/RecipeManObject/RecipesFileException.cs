// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public class RecipesFileException : System.Exception
    {
        public RecipesFileException() { }

        public RecipesFileException(string message) : base(message) { }

        public RecipesFileException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
