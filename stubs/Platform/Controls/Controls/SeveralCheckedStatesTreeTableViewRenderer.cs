// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SeveralCheckedStatesTreeTableViewRenderer
    {
        public virtual void DrawCell(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { }
    }
}
