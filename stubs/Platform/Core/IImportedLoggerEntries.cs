// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IImportedLoggerEntries
    {
        string Component { get; set; }

        string Info { get; }

        string TimeStamp { get; set; }

        PELTELOR.ElreVia.Logging.LogSeverity Severity { get; }
    }
}
