// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectSaveException : Exception
    {
        public ProjectSaveException() { }

        public ProjectSaveException(string message) : base(message) { }

        public ProjectSaveException(string message, Exception innerException) : base(message, innerException) { }
    }
}
