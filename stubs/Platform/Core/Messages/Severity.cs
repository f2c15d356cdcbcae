// Stand-in for the platform (declared from what its callers use). Ordered from the most severe:
// the callers keep the lowest value as the most important and compare against Error and Warning.
namespace PELTELOR.ElreVia.Core.Messages
{
    public enum Severity
    {
        FatalError,
        Error,
        Warning,
        Information,
        Text,
        Trace,
        Unknown,
        High,
        Failure,
        Critical,
        Fault,
        // Other names of Information and FatalError: the parts' message views and the messages
        // that the host writes name one severity each way.
        Message = Information,
        Fatal = FatalError,
        Info = Information
    }
}
