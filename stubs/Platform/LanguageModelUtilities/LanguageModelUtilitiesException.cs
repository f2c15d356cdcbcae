// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class LanguageModelUtilitiesException : Exception
    {
        public LanguageModelUtilitiesException() { }

        public LanguageModelUtilitiesException(string message) : base(message) { }

        public LanguageModelUtilitiesException(string message, Exception innerException) : base(message, innerException) { }
    }
}
