// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ProfileOnlyWithNewerLibrariesException : System.Exception
    {
        public ProfileOnlyWithNewerLibrariesException() { }

        public ProfileOnlyWithNewerLibrariesException(string message) : base(message) { }

        public ProfileOnlyWithNewerLibrariesException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
