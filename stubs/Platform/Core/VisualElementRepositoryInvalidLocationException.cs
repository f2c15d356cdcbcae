// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryInvalidLocationException : Exception
    {
        public VisualElementRepositoryInvalidLocationException() { }

        public VisualElementRepositoryInvalidLocationException(string message) : base(message) { }

        public VisualElementRepositoryInvalidLocationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
