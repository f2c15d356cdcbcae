// Stand-in for the platform's graphical editor control library: finds the cell that the cursor
// keys move to from a cell.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public delegate GfxCell NeighborCellHandler(GfxCell cell, GfxDirection direction, bool bAlternative);
}
