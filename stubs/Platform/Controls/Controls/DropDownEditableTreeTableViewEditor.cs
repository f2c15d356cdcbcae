// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Edits a text in an editable combo box whose list holds the cell's current text; the style
    /// value and image list name of the property are kept.
    /// </summary>
    public class DropDownEditableTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        private readonly short _nStyle;
        private readonly string _stImageList;

        public DropDownEditableTreeTableViewEditor(short nStyle, string stImageList)
        {
            _nStyle = nStyle;
            _stImageList = stImageList;
        }

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object value = node.CellValues[nColumnIndex];
            string stText = ConvertToString(value);
            ComboBox comboBox = CellEditorControls.CreateComboBox(node, nColumnIndex, stText.Length > 0 ? new[] { stText } : new string[0], true);
            comboBox.Text = cImmediate != '\0' ? cImmediate.ToString() : stText;
            comboBox.Tag = value;
            return comboBox;
        }
    }
}
