// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectReadOnlyException : Exception
    {
        public ObjectReadOnlyException() { }

        public ObjectReadOnlyException(string message) : base(message) { }

        public ObjectReadOnlyException(string message, Exception innerException) : base(message, innerException) { }

        public ObjectReadOnlyException(int nProjectHandle, Guid objectGuid)
            : base("The object was not taken to modify.")
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
