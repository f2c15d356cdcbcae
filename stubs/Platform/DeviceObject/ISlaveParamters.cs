// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISlaveParamters
    {
        ushort WatchdogInterval { get; set; }

        bool WatchdogEnabled { get; }

        ushort ReductionRatio { get; set; }

        ushort SendClock { get; set; }

        ushort VLANPriority { get; set; }

        ushort VLANID { get; set; }

        ushort RTClass { get; set; }
    }
}
