// Stand-in for the platform's constants of the monitoring service: the id of a read expression is
// 14 bits wide, and the two bits above it code its size (1, 2 or 4 bytes, or 0 for an explicit size).
namespace PELTELOR.ElreVia.Utilities
{
    public static class Monitoring2Constants
    {
        public const ushort MonitoringID_SizeFlagMask = 0x3FFF;

        public const int MonitoringID_BitflagsOffset = 14;
    }
}
