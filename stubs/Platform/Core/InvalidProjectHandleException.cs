// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Thrown with the handle of a project that is not open.
    /// </summary>
    public class InvalidProjectHandleException : Exception
    {
        public InvalidProjectHandleException() { }

        public InvalidProjectHandleException(string message) : base(message) { }

        public InvalidProjectHandleException(string message, Exception innerException) : base(message, innerException) { }

        public InvalidProjectHandleException(int nProjectHandle)
            : base("No project with the handle " + nProjectHandle + " is open.")
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; private set; }
    }
}
