// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ILogger
    {
        void Log(ELogSeverity severity, ILoggerPos pos, string stMsg);
    }
}
