// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCBasicElementCell
    {
        PELTELOR.ElreVia.Controls.Controls.IGfxCell GetNeighborCellOfTextCell(PELTELOR.ElreVia.Utilities.ICFCTextCell textCell, PELTELOR.ElreVia.Utilities.NeighborDirection direction);

        PELTELOR.ElreVia.Utilities.ICFCTextCell GetTextCellForPinCell(PELTELOR.ElreVia.Utilities.ICFCPinCell pinCell);

        int MinOutputPinCount { get; }

        int MinInputPinCount { get; }

        int MaxOutputPinCount { get; }

        int MaxInputPinCount { get; }

        PELTELOR.ElreVia.Utilities.ICFCTextCell NameTextCell { get; }
    }
}
