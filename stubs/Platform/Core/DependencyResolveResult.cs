// Stand-in for the platform: whether a dependency resolved, and why not.
namespace PELTELOR.ElreVia.Core
{
    public class DependencyResolveResult
    {
        public DependencyResolveResult(bool bSuccess, string stMessage)
        {
            Success = bSuccess;
            Message = stMessage;
        }

        public bool Success { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            return (Success ? "OK: " : "FAILED: ") + Message;
        }
    }
}
