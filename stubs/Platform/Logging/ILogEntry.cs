// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Logging
{
    public interface ILogEntry
    {
        string Text { get; }

        ITimeStamp TimeStamp { get; }

        LogSeverity Severity { get; }
    }
}
