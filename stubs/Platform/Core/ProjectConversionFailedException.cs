// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectConversionFailedException : Exception
    {
        public ProjectConversionFailedException() { }

        public ProjectConversionFailedException(string message) : base(message) { }

        public ProjectConversionFailedException(string message, Exception innerException) : base(message, innerException) { }

        public ProjectConversionFailedException(Exception innerException)
            : base("The project conversion failed.", innerException)
        {
        }

        public ProjectConversionFailedException(bool bCancelled)
            : base(bCancelled ? "The project conversion was cancelled." : "The project conversion failed.")
        {
            Cancelled = bCancelled;
        }

        public bool Cancelled { get; private set; }
        public bool Partially { get; set; }
    }
}
