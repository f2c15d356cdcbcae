// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectSaveException : Exception
    {
        public ObjectSaveException() { }

        public ObjectSaveException(string message) : base(message) { }

        public ObjectSaveException(string message, Exception innerException) : base(message, innerException) { }
        public ObjectSaveException(int nProjectHandle, Guid objectGuid, string message)
        {
        }
    }
}
