// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AuxiliaryFileException : Exception
    {
        public AuxiliaryFileException() { }

        public AuxiliaryFileException(string message) : base(message) { }

        public AuxiliaryFileException(string message, Exception innerException) : base(message, innerException) { }

        public AuxiliaryFileException(Exception innerException)
            : base("The auxiliary file entry could not be read or written.", innerException)
        {
        }
    }
}
