// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TypeNotFoundException : System.Exception
    {
        public TypeNotFoundException() { }

        public TypeNotFoundException(string message) : base(message) { }

        public TypeNotFoundException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
