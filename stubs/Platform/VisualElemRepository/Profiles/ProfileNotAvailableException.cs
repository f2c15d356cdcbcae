// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ProfileNotAvailableException : System.Exception
    {
        public ProfileNotAvailableException() { }

        public ProfileNotAvailableException(string message) : base(message) { }

        public ProfileNotAvailableException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
