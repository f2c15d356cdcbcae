// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class SymbolConfigFatalCompilationErrorException : System.Exception
    {
        public SymbolConfigFatalCompilationErrorException() { }

        public SymbolConfigFatalCompilationErrorException(string message) : base(message) { }

        public SymbolConfigFatalCompilationErrorException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
