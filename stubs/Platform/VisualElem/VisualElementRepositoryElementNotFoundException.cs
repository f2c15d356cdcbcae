// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementRepositoryElementNotFoundException : Exception
    {
        public VisualElementRepositoryElementNotFoundException() { }

        public VisualElementRepositoryElementNotFoundException(string message) : base(message) { }

        public VisualElementRepositoryElementNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
