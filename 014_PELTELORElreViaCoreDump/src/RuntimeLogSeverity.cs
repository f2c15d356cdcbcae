/*
 * Log severity values as uint. The named levels are single bits from 1 to 16, zero means none, and
 * LOGGING_ERROR sets all bits.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum RuntimeLogSeverity : uint
    {
        SEVERITY_NO_SEVERITY = 0u,
        SEVERITY_INFO = 1u,
        SEVERITY_WARNING = 2u,
        SEVERITY_ERROR = 4u,
        SEVERITY_EXCEPTION = 8u,
        SEVERITY_DEBUG = 16u,
        SEVERITY_LOGGING_ERROR = 0xFFFFFFFFu,
    }
}
