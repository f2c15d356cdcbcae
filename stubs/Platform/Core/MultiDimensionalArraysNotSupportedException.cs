// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MultiDimensionalArraysNotSupportedException : System.Exception
    {
        public MultiDimensionalArraysNotSupportedException() { }

        public MultiDimensionalArraysNotSupportedException(string message) : base(message) { }

        public MultiDimensionalArraysNotSupportedException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
