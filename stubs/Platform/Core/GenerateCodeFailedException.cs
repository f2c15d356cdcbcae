// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GenerateCodeFailedException : System.Exception
    {
        public GenerateCodeFailedException() { }

        public GenerateCodeFailedException(string message) : base(message) { }

        public GenerateCodeFailedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
