// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public delegate void LogEventHandler(PELTELOR.ElreVia.Logging.ILogCategory category, PELTELOR.ElreVia.Logging.ILogEntry entry);
}
