// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SymbolConfigException : Exception
    {
        public SymbolConfigException() { }

        public SymbolConfigException(string message) : base(message) { }

        public SymbolConfigException(string message, Exception innerException) : base(message, innerException) { }
    }
}
