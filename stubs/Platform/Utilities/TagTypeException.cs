// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class TagTypeException : Exception
    {
        public TagTypeException() { }

        public TagTypeException(string message) : base(message) { }

        public TagTypeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
