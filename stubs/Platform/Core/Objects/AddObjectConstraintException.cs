// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AddObjectConstraintException : Exception
    {
        public AddObjectConstraintException() { }

        public AddObjectConstraintException(string message) : base(message) { }

        public AddObjectConstraintException(string message, Exception innerException) : base(message, innerException) { }
        public AddObjectConstraintException(int nProjectHandle, string stName, Guid parentObjectGuid)
        {
        }
    }
}
