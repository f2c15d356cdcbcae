// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class RecipesOnlineException : Exception
    {
        public RecipesOnlineException() { }

        public RecipesOnlineException(string message) : base(message) { }

        public RecipesOnlineException(string message, Exception innerException) : base(message, innerException) { }
    }
}
