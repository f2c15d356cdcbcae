// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class WrongEncryptionPasswordException : System.Exception
    {
        public WrongEncryptionPasswordException() { }

        public WrongEncryptionPasswordException(string message) : base(message) { }

        public WrongEncryptionPasswordException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
