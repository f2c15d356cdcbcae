// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Logging
{
    public delegate void LogEventHandler(ILogCategory category, ILogEntry entry);
}
