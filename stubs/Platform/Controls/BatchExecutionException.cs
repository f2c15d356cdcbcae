// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls
{
    public class BatchExecutionException : Exception
    {
        public BatchExecutionException() { }

        public BatchExecutionException(string message) : base(message) { }

        public BatchExecutionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
