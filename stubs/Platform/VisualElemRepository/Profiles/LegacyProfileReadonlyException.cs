// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class LegacyProfileReadonlyException : System.Exception
    {
        public LegacyProfileReadonlyException() { }

        public LegacyProfileReadonlyException(string message) : base(message) { }

        public LegacyProfileReadonlyException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
