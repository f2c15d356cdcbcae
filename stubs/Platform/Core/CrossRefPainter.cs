// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class CrossRefPainter
    {
        public CrossRefPainter(DefaultTreeTableModel arg0, bool bSelectionOnly, object font, SolidBrush arg3)
        {
        }
    }
}
