// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CrossRefPainter
    {
        public CrossRefPainter(PELTELOR.ElreVia.Controls.Controls.DefaultTreeTableModel arg0, bool bSelectionOnly, object font, System.Drawing.SolidBrush arg3)
        {
        }
    }
}
