// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The handle-and-guid constructor sets a fixed message and keeps both values.
    /// </summary>
    public class DeleteObjectConstraintException : Exception
    {
        public DeleteObjectConstraintException() { }

        public DeleteObjectConstraintException(string message) : base(message) { }

        public DeleteObjectConstraintException(string message, Exception innerException) : base(message, innerException) { }

        public DeleteObjectConstraintException(int nProjectHandle, Guid objectGuid)
            : base("The parent does not allow to remove the object.")
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
