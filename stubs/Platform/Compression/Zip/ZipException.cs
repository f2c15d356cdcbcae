// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipException : Exception
    {
        public ZipException() { }

        public ZipException(string message) : base(message) { }

        public ZipException(string message, Exception innerException) : base(message, innerException) { }
    }
}
