// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public class RecipesFileException : Exception
    {
        public RecipesFileException() { }

        public RecipesFileException(string message) : base(message) { }

        public RecipesFileException(string message, Exception innerException) : base(message, innerException) { }
    }
}
