// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Lets the user pick one of the given strings from a drop-down list.</summary>
    public class StringChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        private readonly ArrayList _values;

        public StringChoiceTreeTableViewEditor(ArrayList stringValues)
        {
            _values = stringValues ?? new ArrayList();
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ComboBox comboBox = CellEditorControls.CreateComboBox(node, nColumnIndex, _values, false);
            object value = node.CellValues[nColumnIndex];
            comboBox.SelectedIndex = value != null ? _values.IndexOf(value.ToString()) : -1;
            comboBox.Tag = value;
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = (ComboBox)control;
            return comboBox.SelectedIndex >= 0 ? comboBox.SelectedItem.ToString() : comboBox.Tag;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
