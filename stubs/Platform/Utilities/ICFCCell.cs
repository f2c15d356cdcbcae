// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCCell : IGfxCell
    {
        IGfxCell GetNeighborCell(NeighborDirection direction, bool alternative);
    }
}
