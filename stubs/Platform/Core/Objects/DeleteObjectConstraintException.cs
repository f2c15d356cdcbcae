// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class DeleteObjectConstraintException : Exception
    {
        public DeleteObjectConstraintException() { }

        public DeleteObjectConstraintException(string message) : base(message) { }

        public DeleteObjectConstraintException(string message, Exception innerException) : base(message, innerException) { }
    }
}
