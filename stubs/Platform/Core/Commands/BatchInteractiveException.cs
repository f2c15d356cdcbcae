// Stand-in for the platform's commands: a batch command that can only run with the user interface.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchInteractiveException : BatchExecutionException
    {
        public BatchInteractiveException() { }

        public BatchInteractiveException(string message) : base(message) { }

        public BatchInteractiveException(string message, Exception innerException) : base(message, innerException) { }

        public BatchInteractiveException(string[] batchCommand)
            : base(string.Format("Command '{0}' needs the user interface.", string.Join(" ", batchCommand)))
        {
        }
    }
}
