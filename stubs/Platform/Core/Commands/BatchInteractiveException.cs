// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public class BatchInteractiveException : System.Exception
    {
        public BatchInteractiveException() { }

        public BatchInteractiveException(string message) : base(message) { }

        public BatchInteractiveException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
