// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AmbigousMainLibrariesException : System.Exception
    {
        public AmbigousMainLibrariesException() { }

        public AmbigousMainLibrariesException(string message) : base(message) { }

        public AmbigousMainLibrariesException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
