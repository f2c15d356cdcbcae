// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class BatchWrongArgumentTypeException : Exception
    {
        public BatchWrongArgumentTypeException() { }

        public BatchWrongArgumentTypeException(string message) : base(message) { }

        public BatchWrongArgumentTypeException(string message, Exception innerException) : base(message, innerException) { }
        public BatchWrongArgumentTypeException(string[] batchCommand, int arg1, string fullName)
        {
        }
    }
}
