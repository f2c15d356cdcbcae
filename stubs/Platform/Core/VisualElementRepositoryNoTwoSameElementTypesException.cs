// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryNoTwoSameElementTypesException : Exception
    {
        public VisualElementRepositoryNoTwoSameElementTypesException() { }

        public VisualElementRepositoryNoTwoSameElementTypesException(string message) : base(message) { }

        public VisualElementRepositoryNoTwoSameElementTypesException(string message, Exception innerException) : base(message, innerException) { }
    }
}
