// Stand-in for the platform's commands: a batch command was given more arguments than it takes.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchTooManyArgumentsException : BatchExecutionException
    {
        public BatchTooManyArgumentsException() { }

        public BatchTooManyArgumentsException(string message) : base(message) { }

        public BatchTooManyArgumentsException(string message, Exception innerException) : base(message, innerException) { }

        public BatchTooManyArgumentsException(string[] batchCommand, int nGiven, int nMaximum)
            : base(string.Format("Command '{0}' takes at most {2} argument(s), {1} given.", string.Join(" ", batchCommand), nGiven, nMaximum))
        {
        }
    }
}
