// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchTooManyArgumentsException : Exception
    {
        public BatchTooManyArgumentsException() { }

        public BatchTooManyArgumentsException(string message) : base(message) { }

        public BatchTooManyArgumentsException(string message, Exception innerException) : base(message, innerException) { }
        public BatchTooManyArgumentsException(string[] batchCommand, int nArguments, int nMaxArguments)
            : base(string.Format("{0}: {1} arguments, at most {2} allowed", string.Join(" ", batchCommand ?? new string[0]), nArguments, nMaxArguments))
        {
        }
    }
}
