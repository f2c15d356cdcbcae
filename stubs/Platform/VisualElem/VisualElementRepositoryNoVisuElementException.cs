// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementRepositoryNoVisuElementException : Exception
    {
        public VisualElementRepositoryNoVisuElementException() { }

        public VisualElementRepositoryNoVisuElementException(string message) : base(message) { }

        public VisualElementRepositoryNoVisuElementException(string message, Exception innerException) : base(message, innerException) { }
    }
}
