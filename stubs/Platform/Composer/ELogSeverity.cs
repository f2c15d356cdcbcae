// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public enum ELogSeverity
    {
        Error,
        Warning,
        Info,
        Exception,
        // The files name one severity under several names (they come from different versions);
        // each further name stands for the same severity (the analyzer's errors are named All).
        ERROR = Error,
        LOG_ERROR = Error,
        _Error = Error,
        kError = Error,
        error = Error,
        eLS_ERROR = Error,
        All = Error,
        LOG_WARNING = Warning,
        warning = Warning,
        INFO = Info,
        LOG_INFO = Info,
        Information = Info,
        _Info = Info,
        info = Info
    }
}
