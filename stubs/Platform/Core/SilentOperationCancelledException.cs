// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SilentOperationCancelledException : Exception
    {
        public SilentOperationCancelledException() { }

        public SilentOperationCancelledException(string message) : base(message) { }

        public SilentOperationCancelledException(Exception innerException) : base(innerException == null ? "The operation was cancelled." : innerException.Message, innerException) { }

        public SilentOperationCancelledException(string message, Exception innerException) : base(message, innerException) { }
    }
}
