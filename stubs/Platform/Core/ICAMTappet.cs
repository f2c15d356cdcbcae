// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICAMTappet
    {
        double X { get; }

        IPositivePass PositivePass { get; }

        INegativePass NegativePass { get; }
    }
}
