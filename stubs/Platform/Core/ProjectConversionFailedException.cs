// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectConversionFailedException : Exception
    {
        public ProjectConversionFailedException() { }

        public ProjectConversionFailedException(string message) : base(message) { }

        public ProjectConversionFailedException(string message, Exception innerException) : base(message, innerException) { }
        public bool Partially { get; set; }
    }
}
