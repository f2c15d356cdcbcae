// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The handle-and-guid constructor sets a fixed message and keeps both values.
    /// </summary>
    public class ChildObjectIsAncestorException : Exception
    {
        public ChildObjectIsAncestorException() { }

        public ChildObjectIsAncestorException(string message) : base(message) { }

        public ChildObjectIsAncestorException(string message, Exception innerException) : base(message, innerException) { }

        public ChildObjectIsAncestorException(int nProjectHandle, Guid objectGuid)
            : base("An object cannot go below its own descendant.")
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
