// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
    public class OptionStorageSaveException : Exception
    {
        public OptionStorageSaveException() { }

        public OptionStorageSaveException(string message) : base(message) { }

        public OptionStorageSaveException(string message, Exception innerException) : base(message, innerException) { }
        public OptionStorageSaveException(OptionRoot user, Stream stream, Exception e)
        {
        }
    }
}
