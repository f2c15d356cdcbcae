// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCCell
    {
        PELTELOR.ElreVia.Controls.Controls.IGfxCell GetNeighborCell(PELTELOR.ElreVia.Utilities.NeighborDirection direction, bool alternative);
    }
}
