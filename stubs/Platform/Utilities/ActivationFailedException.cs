// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ActivationFailedException : System.Exception
    {
        public ActivationFailedException() { }

        public ActivationFailedException(string message) : base(message) { }

        public ActivationFailedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
