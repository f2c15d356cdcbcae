// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Lets the user pick one of the given icon items; the cell gets the item's Tag.</summary>
    public class IconComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public IconComboBoxTreeTableViewEditor(IList<IconComboBoxItem> comboItems)
        {
            Items = comboItems != null ? new List<IconComboBoxItem>(comboItems).ToArray() : new IconComboBoxItem[0];
        }

        public IconComboBoxItem[] Items { get; set; }

        /// <summary>The index of the item whose Tag is the value, or -1.</summary>
        public virtual int GetIndexToSelect(object value)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                if (Equals(Items[i].Tag, value))
                    return i;
            }
            return -1;
        }

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ComboBox comboBox = CellEditorControls.CreateComboBox(node, nColumnIndex, Items, false);
            object value = node.CellValues[nColumnIndex];
            IconLabelTreeTableViewCellData label = value as IconLabelTreeTableViewCellData;
            int index = GetIndexToSelect(value);
            if (index < 0 && label != null)
            {
                for (int i = 0; i < Items.Length && index < 0; i++)
                {
                    if (Items[i].Text == label.Label as string)
                        index = i;
                }
            }
            comboBox.SelectedIndex = index;
            comboBox.Tag = value;
            return comboBox;
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = (ComboBox)control;
            IconComboBoxItem item = comboBox.SelectedItem as IconComboBoxItem;
            return item != null ? item.Tag : comboBox.Tag;
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
