// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The four-argument constructor sets no message and keeps none of its arguments.
    /// </summary>
    public class MoveObjectConstraintException : Exception
    {
        public MoveObjectConstraintException() { }

        public MoveObjectConstraintException(string message) : base(message) { }

        public MoveObjectConstraintException(string message, Exception innerException) : base(message, innerException) { }
        public MoveObjectConstraintException(int nProjectHandle, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid)
        {
        }
    }
}
