// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMTappet
    {
        double X { get; }

        PELTELOR.ElreVia.Core.IPositivePass PositivePass { get; }

        PELTELOR.ElreVia.Core.INegativePass NegativePass { get; }
    }
}
