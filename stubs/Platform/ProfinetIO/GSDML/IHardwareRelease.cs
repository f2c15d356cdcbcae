// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IHardwareRelease
    {
        string Value { get; }
    }
}
