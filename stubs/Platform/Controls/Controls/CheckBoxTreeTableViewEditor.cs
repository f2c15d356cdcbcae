// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Toggles a bool (or CheckState) cell with one click or the space bar; no edit control is shown.</summary>
    public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly ITreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            bEditComplete = true;
            return null;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            int nColumnIndex;
            TreeTableView view = node.View;
            if (view == null || view.GetFocusedNode(out nColumnIndex) != node)
                nColumnIndex = 0;
            object value = node.CellValues[nColumnIndex];
            if (value is CheckState)
                return (CheckState)value == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            return !(value is bool && (bool)value);
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
