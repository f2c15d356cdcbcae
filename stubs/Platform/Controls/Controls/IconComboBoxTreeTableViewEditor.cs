// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconComboBoxTreeTableViewEditor
    {
        public IconComboBoxTreeTableViewEditor(LList<IconComboBoxItem> comboItems)
        {
        }
        public virtual int GetIndexToSelect(object value) { throw new NotImplementedException(); }

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { throw new NotImplementedException(); }

        public IconComboBoxItem[] Items { get; set; }
    }
}
