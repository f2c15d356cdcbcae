// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CannotModifyWhileComparingException : Exception
    {
        public CannotModifyWhileComparingException() { }

        public CannotModifyWhileComparingException(string message) : base(message) { }

        public CannotModifyWhileComparingException(string message, Exception innerException) : base(message, innerException) { }
    }
}
