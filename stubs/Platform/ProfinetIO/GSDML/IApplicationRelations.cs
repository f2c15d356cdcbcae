// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IApplicationRelations
    {
        ApplicationRelationsObsoleteTTimingProperties TimingProperties { get; }
    }
}
