// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class CallTreePainter
    {
        public CallTreePainter(DefaultTreeTableModel arg0, bool bSelectionOnly, object font, SolidBrush arg3)
        {
        }
    }
}
