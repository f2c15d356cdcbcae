// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GenerateCodeFailedException : Exception
    {
        public GenerateCodeFailedException() { }

        public GenerateCodeFailedException(string message) : base(message) { }

        public GenerateCodeFailedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
