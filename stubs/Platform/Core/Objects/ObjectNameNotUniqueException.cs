// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException : Exception
    {
        public ObjectNameNotUniqueException() { }

        public ObjectNameNotUniqueException(string message) : base(message) { }

        public ObjectNameNotUniqueException(string message, Exception innerException) : base(message, innerException) { }
        public ObjectNameNotUniqueException(int handle, Guid newObjectGuid, string stName)
        {
        }
    }
}
