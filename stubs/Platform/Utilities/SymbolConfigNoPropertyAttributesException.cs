// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigNoPropertyAttributesException : System.Exception
    {
        public SymbolConfigNoPropertyAttributesException() { }

        public SymbolConfigNoPropertyAttributesException(string message) : base(message) { }

        public SymbolConfigNoPropertyAttributesException(string message, System.Exception innerException) : base(message, innerException) { }
        public object Variable { get; set; }
    }
}
