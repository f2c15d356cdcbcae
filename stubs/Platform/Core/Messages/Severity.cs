// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public enum Severity
    {
        Error,
        Warning,
        FatalError,
        Information,
        Text,
        Message,
        Fatal,
        Trace,
        Info,
        Unknown,
        High,
        Failure,
        Critical,
        Fault
    }
}
