// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class InvalidObjectGuidException : System.Exception
    {
        public InvalidObjectGuidException() { }

        public InvalidObjectGuidException(string message) : base(message) { }

        public InvalidObjectGuidException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
