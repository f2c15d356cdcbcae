// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SilentOperationCancelledException : System.Exception
    {
        public SilentOperationCancelledException() { }

        public SilentOperationCancelledException(string message) : base(message) { }

        public SilentOperationCancelledException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
