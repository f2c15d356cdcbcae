// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectLoadException : Exception
    {
        public ProjectLoadException() { }

        public ProjectLoadException(string message) : base(message) { }

        public ProjectLoadException(string message, Exception innerException) : base(message, innerException) { }
    }
}
