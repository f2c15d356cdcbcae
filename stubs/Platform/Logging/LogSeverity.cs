// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public enum LogSeverity
    {
        Error,
        Warning,
        Information,
        Exception,
        User,
        Debug,
        Critical,
        Notice,
        AppInformation,
        NoSeverity,
        SEVERITY_ERROR,
        SEVERITY_EXCEPTION,
        SEVERITY_FATALERROR,
        SEVERITY_INFO,
        SEVERITY_NONE,
        SEVERITY_WARNING,
        SEVERITY_DEBUG,
        Overflow
    }
}
