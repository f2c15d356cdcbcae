// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchInteractiveException : Exception
    {
        public BatchInteractiveException() { }

        public BatchInteractiveException(string message) : base(message) { }

        public BatchInteractiveException(string message, Exception innerException) : base(message, innerException) { }
        public BatchInteractiveException(string[] batchCommand) : base(string.Join(" ", batchCommand ?? new string[0]) + ": this command needs the user interface") { }
    }
}
