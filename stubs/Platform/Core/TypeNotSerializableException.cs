// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class TypeNotSerializableException : Exception
    {
        public TypeNotSerializableException() { }

        public TypeNotSerializableException(string message) : base(message) { }

        public TypeNotSerializableException(string message, Exception innerException) : base(message, innerException) { }
        public Guid TypeGuid { get; set; }
    }
}
