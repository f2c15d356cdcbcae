/*
 * Page showing a Sercos III module. A label docked at the top shows the module type code
 * parameter. A list below has one row per function group, with its name, its IDN and its input and
 * output channels. OnReload fills both from the connector and from Editor.Conditions, and the page
 * keeps the base Save, which does nothing.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// General page of a Sercos III module: its module type code and its function groups with
    /// their IDNs and channels.
    /// </summary>
    public class SercosModulPage : Sercos3EditorPage
    {
        private Label _lblTypeCode = new Label();
        private ListView _lvFunctionGroups = new ListView();

        public SercosModulPage()
        {
            _lblTypeCode.Dock = DockStyle.Top;
            _lvFunctionGroups.Dock = DockStyle.Fill;
            _lvFunctionGroups.View = View.Details;
            _lvFunctionGroups.FullRowSelect = true;
            _lvFunctionGroups.Columns.Add(strings.TreetableColumnName, 200);
            _lvFunctionGroups.Columns.Add(strings.TreetableColumnIDN, 120);
            _lvFunctionGroups.Columns.Add(strings.RealtimeInput, 80);
            _lvFunctionGroups.Columns.Add(strings.RealtimeOutput, 80);
            // The list is added before the label. WinForms docks the later-added control first, so
            // the label takes the top strip and the list fills the rest.
            Controls.Add(_lvFunctionGroups);
            Controls.Add(_lblTypeCode);
        }

        public override string PageName
        {
            get { return strings.Sercos3ModulPageName; }
        }

        public override string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIMODULEPAGE; }
        }

        protected override void OnReload()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            // Cleared first so that a missing connector or parameter leaves the label empty
            // instead of showing a previous module's code.
            _lblTypeCode.Text = string.Empty;
            if (connector != null && connector.HostParameterSet.Contains(Sercos3Constants.MODULTYPECODESOLL))
                _lblTypeCode.Text = connector.HostParameterSet.GetParameter(Sercos3Constants.MODULTYPECODESOLL).Value;
            _lvFunctionGroups.Items.Clear();
            // Without an editor or its conditions, the list stays empty after the clear above.
            if (Editor == null || Editor.Conditions == null)
                return;
            foreach (FunctionGroupItem item in Editor.Conditions.FuncGroups)
            {
                // Channels show as count x width; for example, 2 channels of width 16 show as "2 x
                // 16".
                _lvFunctionGroups.Items.Add(new ListViewItem(new string[] {
                    item.stName, item.EIDN.ToString(),
                    string.Format("{0} x {1}", item.PDIn.uiChannelNbr, item.PDIn.uiChannelWidth),
                    string.Format("{0} x {1}", item.PDOut.uiChannelNbr, item.PDOut.uiChannelWidth) }));
            }
        }
    }
}
