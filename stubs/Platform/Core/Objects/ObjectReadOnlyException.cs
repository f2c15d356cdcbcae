// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectReadOnlyException : System.Exception
    {
        public ObjectReadOnlyException() { }

        public ObjectReadOnlyException(string message) : base(message) { }

        public ObjectReadOnlyException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
