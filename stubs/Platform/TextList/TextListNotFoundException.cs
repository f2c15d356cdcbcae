// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TextList
{
    public class TextListNotFoundException : Exception
    {
        public TextListNotFoundException() { }

        public TextListNotFoundException(string message) : base(message) { }

        public TextListNotFoundException(string message, Exception innerException) : base(message, innerException) { }
        public object TextListName { get; set; }
    }
}
