// Stand-in for the platform's commands: a batch command failed.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchExecutionException : Exception
    {
        public BatchExecutionException() { }

        public BatchExecutionException(string message) : base(message) { }

        public BatchExecutionException(string message, Exception innerException) : base(message, innerException) { }

        public BatchExecutionException(string[] batchCommand, string message)
            : base(string.Format("Command '{0}': {1}", string.Join(" ", batchCommand), message))
        {
        }
    }
}
