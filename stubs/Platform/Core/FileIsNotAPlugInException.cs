// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class FileIsNotAPlugInException : Exception
    {
        public FileIsNotAPlugInException() { }

        public FileIsNotAPlugInException(string message) : base(message) { }

        public FileIsNotAPlugInException(string message, Exception innerException) : base(message, innerException) { }
        public object Reason { get; set; }
    }
}
