// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNameInvalidException : Exception
    {
        public ObjectNameInvalidException() { }

        public ObjectNameInvalidException(string message) : base(message) { }

        public ObjectNameInvalidException(string message, Exception innerException) : base(message, innerException) { }
        public ObjectNameInvalidException(int handle, Guid objectGuid, string stName)
        {
        }

        public ObjectNameInvalidException(int handle, Guid objectGuid, string stName, string stReason)
        {
        }
    }
}
