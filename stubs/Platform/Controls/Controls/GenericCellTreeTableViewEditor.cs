// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Edits a GenericCellTreeTableViewCellData by its kind: a fixed choice in a drop-down list,
    /// anything else as text. A text that a range cell does not accept keeps the old value;
    /// the Prompt editor also tells the user so.
    /// </summary>
    public class GenericCellTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly ITreeTableViewEditor Silent = new GenericCellTreeTableViewEditor(false);

        public static readonly ITreeTableViewEditor Prompt = new GenericCellTreeTableViewEditor(true);

        private readonly bool _bPrompt;

        public GenericCellTreeTableViewEditor(bool bPrompt)
        {
            _bPrompt = bPrompt;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object value = node.CellValues[nColumnIndex];
            FixedChoiceCellTreeTableViewCellData choice = value as FixedChoiceCellTreeTableViewCellData;
            if (choice != null)
            {
                ComboBox comboBox = CellEditorControls.CreateComboBox(node, nColumnIndex, choice.Items, false);
                comboBox.SelectedIndex = choice.Selection >= 0 && choice.Selection < choice.Items.Count ? choice.Selection : -1;
                comboBox.Tag = value;
                return comboBox;
            }
            bool bComplete = false;
            Control textBox = TextBoxTreeTableViewEditor.TextBox.BeginEdit(node, nColumnIndex, cImmediate, ref bComplete);
            textBox.Tag = value;
            return textBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            object old = control.Tag;
            FixedChoiceCellTreeTableViewCellData choice = old as FixedChoiceCellTreeTableViewCellData;
            if (choice != null)
                return new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, choice.Items);
            Range32CellTreeTableViewCellData range = old as Range32CellTreeTableViewCellData;
            if (range != null)
            {
                string stText = range.Trim(control.Text);
                if (!range.Validate(stText))
                {
                    if (_bPrompt)
                        MessageBox.Show(string.Format("The value must lie between {0} and {1}.", range.Min, range.Max));
                    return old;
                }
                return new Range32CellTreeTableViewCellData(stText, range.Min, range.Max, range.Signed, range.Converter);
            }
            if (old == null || old is string)
                return control.Text;
            return old;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
