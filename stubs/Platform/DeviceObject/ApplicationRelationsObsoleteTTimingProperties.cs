// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ApplicationRelationsObsoleteTTimingProperties : ApplicationRelationsTTimingProperties
    {
        public string ReductionRatio { get; set; }

        public string SendClock { get; set; }
    }
}
