// Stand-in for the platform's tag type exception: a data tag read as complex or the other way round.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class TagTypeException : Exception
    {
        public TagTypeException() { }

        public TagTypeException(string message) : base(message) { }

        public TagTypeException(string message, Exception innerException) : base(message, innerException) { }
        public TagTypeException(string message, int nTagId) : base(message) { TagId = nTagId; }
        public int TagId { get; private set; }
    }
}
