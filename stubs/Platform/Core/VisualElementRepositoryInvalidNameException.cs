// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryInvalidNameException : Exception
    {
        public VisualElementRepositoryInvalidNameException() { }

        public VisualElementRepositoryInvalidNameException(string message) : base(message) { }

        public VisualElementRepositoryInvalidNameException(string message, Exception innerException) : base(message, innerException) { }
    }
}
