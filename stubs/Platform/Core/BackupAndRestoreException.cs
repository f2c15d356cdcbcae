// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class BackupAndRestoreException : System.Exception
    {
        public BackupAndRestoreException() { }

        public BackupAndRestoreException(string message) : base(message) { }

        public BackupAndRestoreException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
