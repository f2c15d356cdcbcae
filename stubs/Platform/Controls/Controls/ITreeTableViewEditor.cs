// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor
    {
        bool OneClickEdit(TreeTableViewNode node, int nColumnIndex);

        object AcceptEdit(TreeTableViewNode node, Control control);

        Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);
    }
}
