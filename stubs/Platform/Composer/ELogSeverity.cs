// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public enum ELogSeverity
    {
        Error,
        Warning,
        Info,
        ERROR,
        INFO,
        LOG_ERROR,
        LOG_INFO,
        LOG_WARNING,
        Information,
        Exception,
        _Error,
        kError,
        _Info,
        All,
        error,
        info,
        warning,
        eLS_ERROR
    }
}
