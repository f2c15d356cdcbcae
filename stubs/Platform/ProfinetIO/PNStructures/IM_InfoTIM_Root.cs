// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    public interface IM_InfoTIM_Root
    {
        string URI { get; }
    }
}
