// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NonZeroLowerBoundNotSupportedException : System.Exception
    {
        public NonZeroLowerBoundNotSupportedException() { }

        public NonZeroLowerBoundNotSupportedException(string message) : base(message) { }

        public NonZeroLowerBoundNotSupportedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
