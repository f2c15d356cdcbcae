// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAlreadyInUseException : System.Exception
    {
        public ObjectAlreadyInUseException() { }

        public ObjectAlreadyInUseException(string message) : base(message) { }

        public ObjectAlreadyInUseException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
