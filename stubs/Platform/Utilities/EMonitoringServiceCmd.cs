// Stand-in for the platform's kind of a monitoring service: read, write or force values.
namespace PELTELOR.ElreVia.Utilities
{
    public enum EMonitoringServiceCmd
    {
        ERead = 0,
        EWrite = 1,
        EForce = 2
    }
}
