// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class LanguageModelUtilitiesException : System.Exception
    {
        public LanguageModelUtilitiesException() { }

        public LanguageModelUtilitiesException(string message) : base(message) { }

        public LanguageModelUtilitiesException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
