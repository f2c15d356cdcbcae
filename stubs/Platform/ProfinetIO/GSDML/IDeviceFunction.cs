// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IDeviceFunction
    {
        PELTELOR.ElreVia.Core.FamilyT Family { get; }
    }
}
