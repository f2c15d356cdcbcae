// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FPlot
{
    public interface IAxisToGlobal
    {
        double x { get; }
    }
}
