// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class TagTypeException : System.Exception
    {
        public TagTypeException() { }

        public TagTypeException(string message) : base(message) { }

        public TagTypeException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
