// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public interface ILogEntry
    {
        string Text { get; }

        PELTELOR.ElreVia.Logging.ITimeStamp TimeStamp { get; }

        PELTELOR.ElreVia.Logging.LogSeverity Severity { get; }
    }
}
