// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class RecipeOperationCanceledException : Exception
    {
        public RecipeOperationCanceledException() { }

        public RecipeOperationCanceledException(string message) : base(message) { }

        public RecipeOperationCanceledException(string message, Exception innerException) : base(message, innerException) { }
    }
}
