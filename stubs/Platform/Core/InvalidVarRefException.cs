// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InvalidVarRefException : System.Exception
    {
        public InvalidVarRefException() { }

        public InvalidVarRefException(string message) : base(message) { }

        public InvalidVarRefException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
