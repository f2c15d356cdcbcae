// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum LoggerError
    {
        OVERFLOW,
        LOGGING_NOT_SUPPORTED,
        CONNECTION_FAILED,
        GETTING_LOGGERNAMES_FAILED,
        DEVICE_DISCONNECTED,
        CUSTOM,
        TRANSLATION_FAILED
    }
}
