// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ConvertedIECCode
{
    public class GeneratedAssemblyLoadingFailedException : System.Exception
    {
        public GeneratedAssemblyLoadingFailedException() { }

        public GeneratedAssemblyLoadingFailedException(string message) : base(message) { }

        public GeneratedAssemblyLoadingFailedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
