// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SeveralCheckedStatesTreeTableViewRenderer
    {
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) { }
    }
}
