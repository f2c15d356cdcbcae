// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor
    {
        bool OneClickEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex);

        object AcceptEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, System.Windows.Forms.Control control);

        System.Windows.Forms.Control BeginEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, out bool bEditComplete);
    }
}
