// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ConversionException : System.Exception
    {
        public ConversionException() { }

        public ConversionException(string message) : base(message) { }

        public ConversionException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
