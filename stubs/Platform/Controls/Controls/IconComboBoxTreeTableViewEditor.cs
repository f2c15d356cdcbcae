// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconComboBoxTreeTableViewEditor
    {
        public IconComboBoxTreeTableViewEditor(PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Controls.Controls.IconComboBoxItem> comboItems)
        {
        }
        public virtual int GetIndexToSelect(object value) { throw new System.NotImplementedException(); }

        public virtual System.Windows.Forms.Control BeginEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.Controls.Controls.IconComboBoxItem[] Items { get; set; }
    }
}
