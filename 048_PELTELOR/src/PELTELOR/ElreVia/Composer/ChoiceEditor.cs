/*
 * Presents a fixed list of strings as a drop-down list for editing one tree-table cell. BeginEdit
 * builds the combo box and preselects the entry that equals the cell's current string. AcceptEdit
 * maps the chosen index back to the same list.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    class ChoiceEditor : ITreeTableViewEditor
    {
        private IList<string> m_entries;
        private ComboBox m_cb;

        public ChoiceEditor(IEnumerable<string> entries)
        {
            m_entries = entries.Create();
        }

        #region ITreeTableViewEditor Members

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox cb = (ComboBox)control;
            // The index is valid for m_entries only because BeginEdit adds the items in list order
            // and turns sorting off.
            return m_entries[cb.SelectedIndex];
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView view = node.View;
            m_cb = new ComboBox();
            m_cb.BeginUpdate();
            m_cb.BackColor = view.BackColor;
            m_cb.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Client);
            m_cb.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cb.Font = view.Font;
            m_cb.ForeColor = view.ForeColor;
            m_cb.IntegralHeight = true;
            m_cb.Sorted = false;
            // The cell value must be a string. If no entry matches it, iRes stays 0 and the first
            // entry is preselected. If several entries match, the last one wins.
            string res = (string)node.CellValues[nColumnIndex];
            int iRes = 0;
            int iCurr = 0;
            foreach (string n in m_entries)
            {
                m_cb.Items.Add(n);
                if (n == res) iRes = iCurr;
                ++iCurr;
            }
            m_cb.SelectedIndex = iRes;
            m_cb.EndUpdate();
            return m_cb;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Editing never starts on a single click with this editor.
            return false;
        }

        #endregion
    }
}
