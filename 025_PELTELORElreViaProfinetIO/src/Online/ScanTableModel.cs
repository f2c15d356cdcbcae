/*
 * Defines the columns of the scan dialog's tree table in a fixed order. The ident-number column is
 * added only when showIdentNr is true, so every later column then sits one index lower than in
 * ScanColumnIndex. ScanTableNode.GetValue shifts the index back, and that works only if this flag
 * agrees with the master's ScanModuleIdentNrSupported.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Treetable-Model ot the scan-dialog
    /// </summary>
    class ScanTableModel : DefaultTreeTableModel
    {
        internal ScanTableModel(bool showIdentNr)
        {
            this.AddColumn(ScanRes.ColumnDeviceName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(ScanRes.ColumnDeviceType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(ScanRes.ColumnStationName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // Without this column, MAC becomes index 3 instead of ScanColumnIndex.MAC, which is 4.
            if (showIdentNr)
            {
                this.AddColumn(ScanRes.ColumnIdentNr, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            this.AddColumn(ScanRes.ColumnMAC, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(ScanRes.ColumnIP, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(ScanRes.ColumnSubnetMask, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }
    }
}
