/*
 * Lets the user enable or disable the cyclic data of a module's function groups. OnReload lists
 * only the groups that have input or output channels and tags each row with its FunctionGroupItem.
 * It checks a row unless both disable bits are set, and disables the rows of groups not marked
 * writeable. Toggling a check sets or clears both bits on the item in place and marks the page
 * changed. A committing Save then writes all function groups and builds the I/O mapping through
 * Sercos3ConfigHelper.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Cyclic data page of a Sercos III module: one row per function group with channels; a
    /// cleared check disables the group's inputs and outputs. Saving writes the function groups
    /// and the I/O mapping.
    /// </summary>
    public class SercosModulRealTimeDataPage : Sercos3EditorPage
    {
        private MultiCheckedListView _lvGroups = new MultiCheckedListView();
        /// <summary>
        /// Set only by a user check change and cleared after a successful save, so an uncommitted
        /// or unchanged Save writes nothing.
        /// </summary>
        private bool _bChanged;

        public SercosModulRealTimeDataPage()
        {
            _lvGroups.Dock = DockStyle.Fill;
            _lvGroups.View = View.Details;
            _lvGroups.FullRowSelect = true;
            _lvGroups.Columns.Add(strings.TreetableColumnName, 200);
            _lvGroups.Columns.Add(strings.TreetableColumnType, 100);
            _lvGroups.Columns.Add(strings.TreetableColumnIDN, 120);
            _lvGroups.ItemChecked += new ItemCheckedEventHandler(_lvGroups_ItemChecked);
            Controls.Add(_lvGroups);
        }

        public override string PageName
        {
            get { return strings.Sercos3ModulRealTimeDataPageName; }
        }

        public override string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIMODULEREALTIMEDATAPAGE; }
        }

        protected override void OnReload()
        {
            _lvGroups.Items.Clear();
            if (Editor == null || Editor.Conditions == null)
                return;
            foreach (FunctionGroupItem item in Editor.Conditions.FuncGroups)
            {
                // Groups with no channels in either direction have no cyclic data, so they get no
                // row.
                if (item.PDIn.uiChannelNbr == 0 && item.PDOut.uiChannelNbr == 0)
                    continue;
                // The width comes from the inputs when there are any, otherwise from the outputs;
                // for example, 0 inputs and 3 outputs of width 8 use width 8.
                uint uiWidth = item.PDIn.uiChannelNbr > 0 ? item.PDIn.uiChannelWidth : item.PDOut.uiChannelWidth;
                ListViewItem lvitem = new ListViewItem(new string[] {
                    item.stName, Sercos3ConfigHelper.GetFunctionDataType(uiWidth), item.EIDN.ToString() });
                lvitem.Tag = item;
                // A row is checked while at least one direction is still enabled; it shows
                // unchecked only when both disable bits are set.
                lvitem.Checked = (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0 ||
                    (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0;
                _lvGroups.Items.Add(lvitem);
                // Called after Add, since the row's Index is only valid once the row is in the
                // list.
                _lvGroups.SetIndexDisabledState(lvitem.Index, (item.uiConfigWriteable & Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE) == 0);
            }
        }

        private void _lvGroups_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            FunctionGroupItem item = e.Item.Tag as FunctionGroupItem;
            // Check states set during OnReload can raise this event too; _bReloadActive keeps them
            // from changing items or marking the page changed.
            if (_bReloadActive || item == null)
                return;
            ushort disable = (ushort)(Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS | Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS);
            // Checking clears both bits and unchecking sets both, so a group with only one bit set
            // becomes fully enabled or fully disabled.
            if (e.Item.Checked)
                item.uiConfigFG = (ushort)(item.uiConfigFG & ~disable);
            else
                item.uiConfigFG = (ushort)(item.uiConfigFG | disable);
            _bChanged = true;
        }

        public override void Save(bool bCommit)
        {
            if (!bCommit || !_bChanged)
                return;
            // If no connector is returned, nothing is written and _bChanged stays set, so a later
            // commit tries again.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
            if (connector != null)
            {
                Sercos3ConfigHelper helper = new Sercos3ConfigHelper(connector);
                // The function groups are saved first, and the I/O mapping is then built from the
                // same list.
                helper.SaveFunctionsGroups(connector, Editor.Conditions.FuncGroups);
                helper.CreateIOMapping(connector, Editor.Conditions.FuncGroups);
                _bChanged = false;
            }
        }
    }
}
