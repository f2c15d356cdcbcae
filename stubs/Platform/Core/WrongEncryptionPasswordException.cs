// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class WrongEncryptionPasswordException : Exception
    {
        public WrongEncryptionPasswordException() { }

        public WrongEncryptionPasswordException(string message) : base(message) { }

        public WrongEncryptionPasswordException(string message, Exception innerException) : base(message, innerException) { }
    }
}
