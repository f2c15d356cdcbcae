// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AmbigousMainLibrariesException : Exception
    {
        public AmbigousMainLibrariesException() { }

        public AmbigousMainLibrariesException(string message) : base(message) { }

        public AmbigousMainLibrariesException(string message, Exception innerException) : base(message, innerException) { }

        public AmbigousMainLibrariesException(string stMainLibraries, string stMainLibrary)
            : base(string.Format("Ambiguous main libraries: {0} ({1})", stMainLibraries, stMainLibrary))
        {
        }
    }
}
