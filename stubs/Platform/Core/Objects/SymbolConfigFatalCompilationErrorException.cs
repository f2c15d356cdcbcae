// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SymbolConfigFatalCompilationErrorException : Exception
    {
        public SymbolConfigFatalCompilationErrorException() { }

        public SymbolConfigFatalCompilationErrorException(string message) : base(message) { }

        public SymbolConfigFatalCompilationErrorException(string message, Exception innerException) : base(message, innerException) { }
    }
}
