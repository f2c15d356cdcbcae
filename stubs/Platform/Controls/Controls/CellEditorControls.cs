// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Makes the edit controls the cell editors place over a cell.</summary>
    internal static class CellEditorControls
    {
        public static ComboBox CreateComboBox(TreeTableViewNode node, int nColumnIndex, IEnumerable items, bool bEditable)
        {
            ComboBox comboBox = new ComboBox();
            comboBox.DropDownStyle = bEditable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            TreeTableView view = node.View;
            if (view != null)
            {
                comboBox.Font = view.Font;
                comboBox.BackColor = view.BackColor;
                comboBox.ForeColor = view.ForeColor;
            }
            if (items != null)
            {
                foreach (object item in items)
                    comboBox.Items.Add(item);
            }
            return comboBox;
        }
    }
}
