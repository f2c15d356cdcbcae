// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchTooFewArgumentsException : Exception
    {
        public BatchTooFewArgumentsException() { }

        public BatchTooFewArgumentsException(string message) : base(message) { }

        public BatchTooFewArgumentsException(string message, Exception innerException) : base(message, innerException) { }
        public BatchTooFewArgumentsException(string[] batchCommand, int length, int m_nArgs)
        {
        }
    }
}
