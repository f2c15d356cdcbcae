// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAlreadyInUseException : Exception
    {
        public ObjectAlreadyInUseException() { }

        public ObjectAlreadyInUseException(string message) : base(message) { }

        public ObjectAlreadyInUseException(string message, Exception innerException) : base(message, innerException) { }

        public ObjectAlreadyInUseException(int nProjectHandle, Guid objectGuid)
            : base("The object is being modified already.")
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
