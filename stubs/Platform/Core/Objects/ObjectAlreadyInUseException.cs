// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAlreadyInUseException : Exception
    {
        public ObjectAlreadyInUseException() { }

        public ObjectAlreadyInUseException(string message) : base(message) { }

        public ObjectAlreadyInUseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
