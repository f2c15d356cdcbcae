// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCBasicElementCell : ICFCCell
    {
        IGfxCell GetNeighborCellOfTextCell(ICFCTextCell textCell, NeighborDirection direction);

        ICFCTextCell GetTextCellForPinCell(ICFCPinCell pinCell);

        int MinOutputPinCount { get; }

        int MinInputPinCount { get; }

        int MaxOutputPinCount { get; }

        int MaxInputPinCount { get; }

        ICFCTextCell NameTextCell { get; }
    }
}
