// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MainLibraryNotDeterminedException : System.Exception
    {
        public MainLibraryNotDeterminedException() { }

        public MainLibraryNotDeterminedException(string message) : base(message) { }

        public MainLibraryNotDeterminedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
