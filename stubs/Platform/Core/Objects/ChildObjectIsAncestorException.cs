// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ChildObjectIsAncestorException : System.Exception
    {
        public ChildObjectIsAncestorException() { }

        public ChildObjectIsAncestorException(string message) : base(message) { }

        public ChildObjectIsAncestorException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
