// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IDeviceFunction
    {
        FamilyT Family { get; }
    }
}
