// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class MissingVersionConstraintException : Exception
    {
        public MissingVersionConstraintException() { }

        public MissingVersionConstraintException(string message) : base(message) { }

        public MissingVersionConstraintException(string message, Exception innerException) : base(message, innerException) { }
    }
}
