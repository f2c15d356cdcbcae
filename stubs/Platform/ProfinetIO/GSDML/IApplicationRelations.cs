// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IApplicationRelations
    {
        PELTELOR.ElreVia.DeviceObject.ApplicationRelationsObsoleteTTimingProperties TimingProperties { get; }
    }
}
