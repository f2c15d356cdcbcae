// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewRenderer
    {
        string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex);

        int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g);

        Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g);

        void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g);
    }
}
