// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ILogger
    {
        void Log(PELTELOR.ElreVia.Composer.ELogSeverity severity, PELTELOR.ElreVia.Core.Objects.ILoggerPos pos, string stMsg);
    }
}
