// Stand-in for the platform's commands: a batch command was given fewer arguments than it needs.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchTooFewArgumentsException : BatchExecutionException
    {
        public BatchTooFewArgumentsException() { }

        public BatchTooFewArgumentsException(string message) : base(message) { }

        public BatchTooFewArgumentsException(string message, Exception innerException) : base(message, innerException) { }

        public BatchTooFewArgumentsException(string[] batchCommand, int nGiven, int nMinimum)
            : base(string.Format("Command '{0}' needs at least {2} argument(s), {1} given.", string.Join(" ", batchCommand), nGiven, nMinimum))
        {
        }
    }
}
