// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class MainLibraryNotDeterminedException : Exception
    {
        public MainLibraryNotDeterminedException() { }

        public MainLibraryNotDeterminedException(string message) : base(message) { }

        public MainLibraryNotDeterminedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
