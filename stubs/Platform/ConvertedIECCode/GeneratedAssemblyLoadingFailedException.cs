// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ConvertedIECCode
{
    public class GeneratedAssemblyLoadingFailedException : Exception
    {
        public GeneratedAssemblyLoadingFailedException() { }

        public GeneratedAssemblyLoadingFailedException(string message) : base(message) { }

        public GeneratedAssemblyLoadingFailedException(string message, Exception innerException) : base(message, innerException) { }

        public GeneratedAssemblyLoadingFailedException(string stAssembly, string stReason) : base(stReason + " (" + stAssembly + ")") { }
    }
}
