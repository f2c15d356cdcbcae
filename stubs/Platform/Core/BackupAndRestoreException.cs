// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class BackupAndRestoreException : Exception
    {
        public BackupAndRestoreException() { }

        public BackupAndRestoreException(string message) : base(message) { }

        public BackupAndRestoreException(string message, Exception innerException) : base(message, innerException) { }
    }
}
