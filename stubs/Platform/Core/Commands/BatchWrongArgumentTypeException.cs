// Stand-in for the platform's commands: a batch argument of the wrong type.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchWrongArgumentTypeException : BatchExecutionException
    {
        public BatchWrongArgumentTypeException() { }

        public BatchWrongArgumentTypeException(string message) : base(message) { }

        public BatchWrongArgumentTypeException(string message, Exception innerException) : base(message, innerException) { }

        public BatchWrongArgumentTypeException(string[] batchCommand, int nArgument, string stExpectedType)
            : base(string.Format("Argument {1} of command '{0}' must be of type {2}.", string.Join(" ", batchCommand), nArgument, stExpectedType))
        {
        }
    }
}
