// Stand-in for the platform's monitoring error code: how a device answered one monitored expression.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum MonitoringErrorCode
    {
        OK = 0,
        Unknown = 1,
        ConsistencyError = 2,
        BufferSizeExceeded = 3
    }
}
