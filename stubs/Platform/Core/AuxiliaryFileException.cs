// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AuxiliaryFileException : System.Exception
    {
        public AuxiliaryFileException() { }

        public AuxiliaryFileException(string message) : base(message) { }

        public AuxiliaryFileException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
