// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class RecipesOnlineException : System.Exception
    {
        public RecipesOnlineException() { }

        public RecipesOnlineException(string message) : base(message) { }

        public RecipesOnlineException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
