// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SymbolConfigException : System.Exception
    {
        public SymbolConfigException() { }

        public SymbolConfigException(string message) : base(message) { }

        public SymbolConfigException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
