// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class BatchExecutionException : System.Exception
    {
        public BatchExecutionException() { }

        public BatchExecutionException(string message) : base(message) { }

        public BatchExecutionException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
