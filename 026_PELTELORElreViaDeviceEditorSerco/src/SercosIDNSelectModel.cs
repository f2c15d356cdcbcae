/*
 * Builds a seven-column tree table model for the IDN select dialog, with every column added using
 * the same renderer, editor and false flag. Each IDNITEM becomes a root IDNSelectNode that is
 * given this model. Callers add all items and then call SortByIDN to order the rows, and Clear
 * empties the table.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Table of the IDNs of a device's object directory for the IDN select dialog: one row per
    /// IDN, sorted by IDN.
    /// </summary>
    public class SercosIDNSelectModel : AbstractTreeTableModel
    {
        public SercosIDNSelectModel()
        {
            // The order of this array fixes the column indices, from IDN through unit.
            string[] columns = { strings.TreetableColumnIDN, strings.TreetableColumnName, strings.TreetableColumnType,
                strings.TreetableColumnDefault, strings.TreetableColumnMinimum, strings.TreetableColumnMaximum, strings.TreetableColumnUnit };
            foreach (string stColumn in columns)
            {
                this.UnderlyingModel.AddColumn(stColumn, HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
        }

        internal void AddNode(IDNITEM item)
        {
            this.UnderlyingModel.AddRootNode(new IDNSelectNode(item, this, null));
        }

        internal void SortByIDN()
        {
            // Rows are ordered with IDNSourceComparer, so call this after the AddNode calls.
            this.UnderlyingModel.Sort(null, false, new IDNSourceComparer());
        }

        public void Clear()
        {
            this.UnderlyingModel.ClearRootNodes();
        }
    }
}
