// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a text in a combo box that offers the texts of the given entries and completes them.</summary>
    public class InputHelpComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        private readonly List<InputHelpComboBoxTreeTableViewEditorData> _entries;

        public InputHelpComboBoxTreeTableViewEditor(IEnumerable<InputHelpComboBoxTreeTableViewEditorData> entries)
        {
            _entries = entries != null ? new List<InputHelpComboBoxTreeTableViewEditorData>(entries) : new List<InputHelpComboBoxTreeTableViewEditorData>();
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView view = node.View;
            return BeginEdit(node.CellValues[nColumnIndex], node.GetBounds(nColumnIndex, CellBoundsPortion.Content),
                view != null ? view.BackColor : SystemColors.Window, view != null ? view.ForeColor : SystemColors.WindowText,
                view != null ? view.Font : Control.DefaultFont, nColumnIndex, cImmediate, ref bEditComplete);
        }

        /// <summary>The same edit for a cell given by its value, bounds, colours and font.</summary>
        public Control BeginEdit(object value, Rectangle bounds, Color backColor, Color foreColor, Font font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ComboBox comboBox = new InputHelpComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBox.Bounds = bounds;
            comboBox.BackColor = backColor;
            comboBox.ForeColor = foreColor;
            comboBox.Font = font;
            foreach (InputHelpComboBoxTreeTableViewEditorData entry in _entries)
                comboBox.Items.Add(entry.Text);
            comboBox.Text = cImmediate != '\0' ? cImmediate.ToString() : value != null ? value.ToString() : string.Empty;
            return comboBox;
        }

        /// <summary>The key of the entry whose text is chosen, else the text typed.</summary>
        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            InputHelpComboBoxTreeTableViewEditorData entry = _entries.Find(e => e.Text == control.Text);
            return entry != null ? entry.Key : control.Text;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// The edit's combo box. While its completion has matches, Mono's combo box hands Enter and
        /// Escape to its text box alone and raises no KeyDown: it is raised here after the text box
        /// closed its suggestions, so the view ends the edit as with its other editors.
        /// </summary>
        private class InputHelpComboBox : ComboBox
        {
            private const int WM_KEYDOWN = 0x0100;

            private bool _bKeyDownRaised;

            protected override void OnKeyDown(KeyEventArgs e)
            {
                _bKeyDownRaised = true;
                base.OnKeyDown(e);
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_KEYDOWN)
                    _bKeyDownRaised = false;
                base.WndProc(ref m);
                Keys key = (Keys)m.WParam.ToInt32() & Keys.KeyCode;
                if (m.Msg == WM_KEYDOWN && !_bKeyDownRaised && (key == Keys.Enter || key == Keys.Escape))
                    OnKeyDown(new KeyEventArgs(key | ModifierKeys));
            }
        }
    }
}
