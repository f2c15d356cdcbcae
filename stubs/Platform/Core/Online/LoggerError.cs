// Stand-in for the platform (declared from what its callers use): the state of reading a
// device's logger.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum LoggerError
    {
        Ok,
        OVERFLOW,
        LOGGING_NOT_SUPPORTED,
        CONNECTION_FAILED,
        GETTING_LOGGERNAMES_FAILED,
        DEVICE_DISCONNECTED,
        CUSTOM,
        TRANSLATION_FAILED
    }
}
