/*
 * Builds a three-column tree table model for SMP connections, where each added connection becomes
 * a childless root SMPNode. The node's GetValue, SetValue and IsEditable switch on the COLIDX
 * constants, so the columns must be added in the same order as those constants. Clear removes all
 * rows, and AddNode can then refill them.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Table of the safety SMP connections of a slave: one row per connection.
    /// </summary>
    public class SMPConfigModel : AbstractTreeTableModel
    {
        public const int COLIDX_CONNECTION = 0;
        public const int COLIDX_LENGTH = 1;
        public const int COLIDX_RANGE = 2;

        public SMPConfigModel(TreeTableView parametersTree)
        {
            this.UnderlyingModel.AddColumn(strings.TreetableColumnSMPConection, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // Only this column passes true as the final argument, which matches SMPNode.IsEditable
            // allowing edits only on the length column.
            this.UnderlyingModel.AddColumn(strings.TreetableColumnSMPConectionLength, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(strings.TreetableColumnSMPRange, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// sLayer is shown unchanged in the connection column as the row's number.
        /// </summary>
        public void AddNode(uint sLayer, SMPConnection connection)
        {
            this.UnderlyingModel.AddRootNode(new SMPNode(sLayer, connection));
        }

        public void Clear()
        {
            this.UnderlyingModel.ClearRootNodes();
        }
    }
}
