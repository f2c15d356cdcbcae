// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CallTreePainter
    {
        public CallTreePainter(PELTELOR.ElreVia.Controls.Controls.DefaultTreeTableModel arg0, bool bSelectionOnly, object font, System.Drawing.SolidBrush arg3)
        {
        }
    }
}
