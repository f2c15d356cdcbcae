// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class TargetProperties
    {
        public static TargetProperties SUPPORTED_MONITORING_V2 { get; set; }

        public static TargetProperties SupportsChangingInterfaces { get; set; }
    }
}
