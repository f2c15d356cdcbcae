// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class Monitoring2Constants
    {
        public static ushort MonitoringID_SizeFlagMask { get; set; }

        public static ushort MonitoringID_BitflagsOffset { get; set; }
    }
}
