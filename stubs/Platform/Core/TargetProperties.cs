// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TargetProperties
    {
        public static PELTELOR.ElreVia.Core.TargetProperties SUPPORTED_MONITORING_V2 { get; set; }

        public static PELTELOR.ElreVia.Core.TargetProperties SupportsChangingInterfaces { get; set; }
    }
}
