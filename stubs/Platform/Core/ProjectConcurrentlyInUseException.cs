// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectConcurrentlyInUseException : Exception
    {
        public ProjectConcurrentlyInUseException() { }

        public ProjectConcurrentlyInUseException(string message) : base(message) { }

        public ProjectConcurrentlyInUseException(string message, Exception innerException) : base(message, innerException) { }
        public bool Handled { get; set; }
    }
}
