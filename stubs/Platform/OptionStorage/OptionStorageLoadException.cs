// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
    public class OptionStorageLoadException : Exception
    {
        public OptionStorageLoadException() { }

        public OptionStorageLoadException(string message) : base(message) { }

        public OptionStorageLoadException(string message, Exception innerException) : base(message, innerException) { }
        public OptionStorageLoadException(OptionRoot user, Stream stream, Exception e)
        {
        }
    }
}
