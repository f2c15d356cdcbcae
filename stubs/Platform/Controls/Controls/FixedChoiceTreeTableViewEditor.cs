// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Lets the user pick one item of a fixed list; an int cell value is the index of the item
    /// and an index comes back, any other value is replaced by the item itself.
    /// </summary>
    public class FixedChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        private readonly ArrayList _items;

        public FixedChoiceTreeTableViewEditor(ICollection items)
        {
            _items = items != null ? new ArrayList(items) : new ArrayList();
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ComboBox comboBox = CellEditorControls.CreateComboBox(node, nColumnIndex, _items, false);
            object value = node.CellValues[nColumnIndex];
            int index = value is int ? (int)value : _items.IndexOf(value);
            comboBox.SelectedIndex = index >= 0 && index < _items.Count ? index : -1;
            comboBox.Tag = value;
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = (ComboBox)control;
            if (comboBox.SelectedIndex < 0)
                return comboBox.Tag;
            return comboBox.Tag is int ? (object)comboBox.SelectedIndex : comboBox.SelectedItem;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
