// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigNoPropertyAttributesException : Exception
    {
        public SymbolConfigNoPropertyAttributesException() { }

        public SymbolConfigNoPropertyAttributesException(string message) : base(message) { }

        public SymbolConfigNoPropertyAttributesException(string message, Exception innerException) : base(message, innerException) { }
        public object Variable { get; set; }
    }
}
