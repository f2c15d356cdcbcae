/*
 * Shows the SRDOs of one direction, chosen by SRDOType, from the configured SRDO list as rows in a
 * checkable list view, each SRDO row followed by rows for its mappings. Toolbar buttons, context
 * menu items, double-click and the Enter key all lead to the same handlers. Each handler opens a
 * dialog, changes the SRDO objects, writes them back through the connector it fetches from the
 * editor, and then calls Reload so the rows are rebuilt from the configured list and the selection
 * is restored. UpdateToolbarButtons recomputes which buttons and menu items are enabled or visible
 * after every selection change and rebuild, and then notifies an optional IUpdateControls
 * listener. Editor must be set before the user edits anything, because every editing handler reads
 * the connector through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls
{
    /// <summary>
    /// Control used to edit SRDOs.
    /// Two instances are visible at the same time, one to display TX SRDOs and one to display RX SRDOs.
    /// </summary>
    public partial class SRDOEditorControl : UserControl, ICommands
    {
        /// <summary>
        /// Selects the SRDO with the given communication index and opens its properties dialog.
        /// </summary>
        /// <param name="uiCommIndex">The communication index of the SRDO.</param>
        /// <returns>True if the SRDO was found in the view.</returns>
        public bool TryOpenSRDOProperties(uint uiCommIndex)
        {
            // Scans the rows in the view rather than _lViewNodes and skips mapping rows. Only one
            // configured SRDO can hold a given communication index, because the configured list is
            // keyed by that index, so the first match is the only match.
            foreach (ListViewItem item in _SRDOView.Items)
            {
                if (item is SRDOViewItem)
                {
                    SRDOViewItem subItem = item as SRDOViewItem;

                    if (subItem.SRDO.CommObjectIndex == uiCommIndex)
                    {
                        // Clears the selection first so that only the matching row is selected
                        // while the dialog is open. EditSRDO rebuilds the rows when the dialog is
                        // confirmed.
                        _SRDOView.SelectedItems.Clear();
                        item.Selected = true;
                        EditSRDO(subItem.SRDO);
                        return true;
                    }
                }
            }
            return false;
        }

        private bool _bReadOnly;
        /// <summary>
        /// Configured SRDOs keyed by communication object index. The rows are built from it, and
        /// add and delete write into this same instance.
        /// </summary>
        private SortedList<uint, SRDO> _lConfigSRDOs = new SortedList<uint, SRDO>();
        /// <summary>
        /// Default SRDOs keyed by communication index. The add dialog picks free SRDOs from it, and
        /// DeleteSRDO puts an entry from it back into the configured list.
        /// </summary>
        private SortedList<uint, SRDO> _lEDSSRDOs = new SortedList<uint, SRDO>();
        private IConnectorEditor _editor;
        /// <summary>
        /// Holds the rows in the same order as _SRDOView.Items: each SRDO row is followed directly
        /// by its mapping rows. Select and _SRDOView_ItemCheck use a position in this list as a
        /// view index, so the two must always be rebuilt together.
        /// </summary>
        private List<ListViewItem> _lViewNodes = new List<ListViewItem>();
        private SRDOType _SRDOType;
        private IUpdateControls _UpdateControls;
        /// <summary>
        /// True only while the listener is being notified, so that OnUpdateToolbarButtons calls
        /// made during that notification are ignored instead of recursing.
        /// </summary>
        private bool _bUpdateToolbarEvent;
        /// <summary>
        /// Never shown. It only counts the free SRDOs that UpdateToolbarButtons uses to enable the
        /// add-SRDO button.
        /// </summary>
        private AddSRDOForm _srdoform = new AddSRDOForm();

        public SRDOEditorControl()
        {
            InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();

            // Runs while both lists are still empty and no listener is set, so at this point only
            // the button states are initialised. The assignments below set each column's Name key.
            // The header text comes from the resources.
            UpdateToolbarButtons();
            _SRDOView.Columns[0].Name = Strings.SRDO_ColumnName;
            _SRDOView.Columns[1].Name = Strings.SRDO_ColumnObject;
            _SRDOView.Columns[2].Name = Strings.SRDO_ColumnInverseObject;
            _SRDOView.Columns[3].Name = Strings.SRDO_ColumnBitLength;
        }

        #region Properties

        /// <summary>
        /// The setter rebuilds the rows at once. The getter returns the live list, which add and
        /// delete modify in place.
        /// </summary>
        public SortedList<uint, SRDO> ConfigSRDOs
        {
            get { return _lConfigSRDOs; }
            set
            {
                _lConfigSRDOs = value;
                UpdateViewNodes();
            }
        }

        /// <summary>
        /// The add, edit, delete, move and check handlers all dereference this field without a null
        /// check.
        /// </summary>
        public IConnectorEditor Editor
        {
            set { _editor = value; }
        }

        public IUpdateControls UpdateControlsEvent
        {
            set { _UpdateControls = value; }
        }

        /// <summary>
        /// Setting this does not rebuild anything. It takes effect at the next toolbar update or
        /// add.
        /// </summary>
        public SortedList<uint, SRDO> EDSSRDOs
        {
            set { _lEDSSRDOs = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the row to the current selection without clearing it, so callers clear the
        /// selection first when only this row should be selected. Any exception is swallowed and
        /// the selection is left as it was.
        /// </summary>
        public void Select(uint uiSRDOComIndex)
        {
            _SRDOView.Focus();

            try
            {
                foreach (ListViewItem node in _lViewNodes)
                {
                    if (node is SRDOViewItem && (node as SRDOViewItem).SRDO.CommObjectIndex == uiSRDOComIndex)
                    {
                        _SRDOView.SelectedIndices.Add(_lViewNodes.IndexOf(node));
                        node.Focused = true;
                        node.EnsureVisible();
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Selects a mapping row by its offset from its SRDO row. For example, an SRDO row at
        /// position 3 with mapping number 0 gives index 3 + 0 + 1 = 4, the row just below. An index
        /// outside the list throws, and the catch ignores it.
        /// </summary>
        public void Select(uint uiSRDOComIndex, int iMappingNumber)
        {
            _SRDOView.Focus();

            try
            {
                foreach (ListViewItem node in _lViewNodes)
                {
                    if (node is SRDOViewItem && (node as SRDOViewItem).SRDO.CommObjectIndex == uiSRDOComIndex)
                    {
                        int index = _lViewNodes.IndexOf(node) + iMappingNumber + 1;
                        _SRDOView.SelectedIndices.Add(index);
                        _lViewNodes[index].Focused = true;
                        _lViewNodes[index].EnsureVisible();
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disables the toolbar and the context menu as a whole. The key handler also checks
        /// _bReadOnly, so Enter and the Apps key do nothing.
        /// </summary>
        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set
            {
                _bReadOnly = value;
                _SRDOView.ReadOnly = value;
                _toolStrip.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
            }
        }

        /// <summary>
        /// Rebuilds the rows only when the type actually changes, so setting the same value again
        /// keeps the selection.
        /// </summary>
        [Browsable(true), DefaultValue(SRDOType.NO_TYPE)]
        public SRDOType SRDOType
        {
            get { return _SRDOType; }
            set 
            {
                if(_SRDOType!=value)
                {
                    _SRDOType = value;
                    UpdateViewNodes();
                }
            }
        }

        /// <summary>
        /// Remembers the position, not the object, of the first selected row. After the rebuild it
        /// reselects that position, or the one above it if the list got shorter. For example, with
        /// 5 rows and row 4 selected, deleting one row leaves 4 rows, so 4 &gt; 4 fails and row 3
        /// is selected. This happens only while the view has focus.
        /// </summary>
        public void Reload()
        {
            int iIndex = -1;

            if (_SRDOView.SelectedItems.Count >= 1)
            {
                iIndex = _SRDOView.SelectedItems[0].Index;
            }

            UpdateViewNodes();
            if(_SRDOView.Focused && iIndex>=0)
            {
                if(_SRDOView.Items.Count>iIndex)
                {
                    _SRDOView.Items[iIndex].Selected = true;
                    _SRDOView.Items[iIndex].Focused = true;
                    _SRDOView.Items[iIndex].EnsureVisible();
                }
                else if(iIndex>0 && _SRDOView.Items.Count > iIndex-1)
                {
                    _SRDOView.Items[iIndex - 1].Selected = true;
                    _SRDOView.Items[iIndex - 1].Focused = true;
                    _SRDOView.Items[iIndex - 1].EnsureVisible();
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Context menu items forward to the toolbar handlers, so both paths share one
        /// implementation.
        /// </summary>
        private void _addMappingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddMapping_Click(sender, e);
        }

        private void _addSRDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddSRDO_Click(sender, e);
        }

        /// <summary>
        /// Expects the first selected row to be an SRDO row. The button and its menu item are
        /// enabled only when exactly one SRDO row is selected. The limits are checked again here
        /// before the dialog opens.
        /// </summary>
        private void _btAddMapping_Click(object sender, EventArgs e)
        {
            SRDO srdo = (_SRDOView.SelectedItems[0] as SRDOViewItem).SRDO;                      

            // Check if we can add more mappings
            if(srdo.BitDataLength >= 64u)
            {
                APEnvironment.Engine.MessageService.Information(Strings.MaxSizeOfSRDOReached);
                return;
            }

            // MaxPossibleMappings caps the number of entries, separately from the 64-bit data
            // limit checked above.
            if(srdo.MappingList.Count>=srdo.MaxPossibleMappings)
            {
                APEnvironment.Engine.MessageService.Information(Strings.MaxNumberOfMappingsReached);
                return;
            }

            // On OK the new mapping is appended to the end of the SRDO's mapping list and the
            // whole SRDO is saved. The rows are then rebuilt, and the new mapping row is selected
            // by its position in the list.
            using (SRDOMappingForm form = new SRDOMappingForm())
            {
                form.SetFormData(_editor as CANopenSafetyEditor,srdo,null);

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        _SRDOView.BeginUpdate();
                        IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                        if (connector != null)
                        {
                            SRDOMapping mapping = form.GetFormData();
                            srdo.MappingList.Add(mapping);
                            srdo.SaveToConfig(connector);
                            Reload();

                            if (mapping != null)
                            {
                                // Select only adds to the selection, so it is cleared first to
                                // leave just the new row selected.
                                _SRDOView.SelectedIndices.Clear();
                                Select(srdo.CommObjectIndex, srdo.MappingList.IndexOf(mapping));
                            }
                        }
                    }
                    finally
                    {
                        _SRDOView.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// The dialog receives the control's type with both lists so it can offer only SRDOs that
        /// are not yet configured.
        /// </summary>
        private void _btAddSRDO_Click(object sender, EventArgs e)
        {
            using (AddSRDOForm form = new AddSRDOForm())
            {
                form.SetFormData(_SRDOType, _lEDSSRDOs,_lConfigSRDOs);

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        _SRDOView.BeginUpdate();
                        SRDO srdo = form.GetFormData();
                        IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                        if (connector != null)
                        {
                            // All SRDOs of the CANopen manager device are read before the new SRDO
                            // is saved. They are grouped by COB-ID so that FixCOBIDErrors can
                            // check the new SRDO against them.
                            IDeviceObject iDevice = CANHelper.GetCanOpenManagerDevice(connector.GetDeviceObject());
                            // Get all other SRDOs of the device
                            SortedList<uint, List<SRDO>> allSRDOs = SRDOHelper.GetAllSRDOCobIDs(SRDOHelper.GetAllSRDOs(iDevice));
                            long lCycleTime = CANHelper.GetBusTaskCycleTime(iDevice);

                            srdo.Enabled = true;
                            srdo.Type = _SRDOType;
                            // Replacing the entry by its communication index keeps exactly one
                            // configured SRDO per index. An SRDO that was earlier deleted to
                            // NO_TYPE is overwritten here.
                            if (_lConfigSRDOs.ContainsKey(srdo.CommObjectIndex))
                            {
                                _lConfigSRDOs[srdo.CommObjectIndex] = srdo;
                            }
                            else
                            {
                                _lConfigSRDOs.Add(srdo.CommObjectIndex, srdo);
                            }

                            srdo.DeviceGuid = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

                            // Adjust the timing values to fit bus cycle time
                            srdo.FixTimingErrors(lCycleTime);

                            // Fix the Cob-ID error only when formula is manual and not the one generated from the manager. In this case it will be fixed when the manager is generated.
                            if (!COBIDFormulaParser.NeedsCalculation(srdo.COBID1Formula))
                            {
                                srdo.FixCOBIDErrors(allSRDOs);
                            }

                            // The SRDO is saved only after its type, device GUID, timing and
                            // COB-ID have been adjusted, so the stored configuration contains the
                            // corrected values.
                            srdo.SaveToConfig(connector);

                            Reload();

                            if (srdo != null)
                            {
                                // Clears the selection so that only the new SRDO's row ends up
                                // selected.
                                _SRDOView.SelectedIndices.Clear();
                                Select(srdo.CommObjectIndex);
                            }
                        }
                    }
                    finally
                    {
                        _SRDOView.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Handles SRDO rows and mapping rows separately. Other kinds of rows are ignored. Reload
        /// afterwards rebuilds the view from the configured list.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            try
            {
                _SRDOView.BeginUpdate();

                foreach(ListViewItem node in _SRDOView.SelectedItems)
                {
                    if(node is SRDOViewItem)
                    {
                        DeleteSRDO(node as SRDOViewItem);
                    }
                    else if(node is SRDOMappingViewItem)
                    {
                        DeleteSRDOMapping(node as SRDOMappingViewItem);
                    }
                }

                Reload();
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }

        /// <summary>
        /// Gathers every SRDO of the manager device by COB-ID, together with the bus task cycle
        /// time, so the properties dialog can check the SRDO against them. On OK only the
        /// communication settings are saved, not the mappings. The rows are rebuilt even when no
        /// connector is found.
        /// </summary>
        private void EditSRDO(SRDO srdo)
        {
            IDeviceObject iDevice = CANHelper.GetCanOpenManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            // Get all SRDOs of the device
            SortedList<uint, List<SRDO>> allSRDOs = SRDOHelper.GetAllSRDOCobIDs(SRDOHelper.GetAllSRDOs(iDevice));
            long lCycleTime = CANHelper.GetBusTaskCycleTime(iDevice);

            using (SRDOPropertiesForm dlg = new SRDOPropertiesForm(allSRDOs,srdo,lCycleTime))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                    if (connector != null)
                    {
                        srdo.SaveCommSettingsToConfig(connector);
                    }
                    Reload();
                }
            }
        }

        /// <summary>
        /// Edit is enabled only when exactly one row is selected, so SelectedItems[0] is the row
        /// the user chose. SRDO rows open the properties dialog, and mapping rows open the mapping
        /// form filled with that mapping.
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            if (_SRDOView.SelectedItems[0] is SRDOViewItem)
            {
                SRDO srdo = (_SRDOView.SelectedItems[0] as SRDOViewItem).SRDO;
                EditSRDO(srdo);
            }
            else if(_SRDOView.SelectedItems[0] is SRDOMappingViewItem)
            {
                SRDOMapping mapping = (_SRDOView.SelectedItems[0] as SRDOMappingViewItem).Mapping;
                SRDO srdo = mapping.Parent;

                using (SRDOMappingForm form = new SRDOMappingForm())
                {
                    form.SetFormData(_editor as CANopenSafetyEditor, srdo, mapping);

                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                        if (connector != null)
                        {
                            SRDOMapping newMapping = form.GetFormData();
                            // The edited mapping replaces the old one at the same position, so
                            // mapping order is kept. The whole SRDO is then saved.
                            srdo.MappingList[mapping.SRDOMappingIndex] = newMapping;

                            srdo.SaveToConfig(connector);
                            Reload();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Captures the row position before Reload rebuilds the items. After the swap the moved
        /// mapping sits one row lower, so a mapping at row 5 is reselected at row 6. The button is
        /// enabled only when a next sibling exists.
        /// </summary>
        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            if (connector != null)
            {
                SRDOMappingViewItem item = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;
                int index = _SRDOView.Items.IndexOf(_SRDOView.SelectedItems[0]);

                SRDOMapping srdoMapping = item.Mapping;
                srdoMapping.Parent.SwapMappings(connector, srdoMapping, srdoMapping.NextSibling);

                Reload();
                _SRDOView.SelectedItems.Clear();
                _SRDOView.Items[index + 1].Selected = true;
            }
        }

        /// <summary>
        /// Mirrors move-down: the mapping is swapped with its previous sibling and reselected one
        /// row higher. For example, row 5 becomes row 4.
        /// </summary>
        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            if (connector != null)
            {
                SRDOMappingViewItem item = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;
                int index = _SRDOView.Items.IndexOf(_SRDOView.SelectedItems[0]);

                SRDOMapping srdoMapping = item.Mapping;
                srdoMapping.Parent.SwapMappings(connector, srdoMapping, srdoMapping.PreviousSibling);

                Reload();
                _SRDOView.SelectedItems.Clear();
                _SRDOView.Items[index - 1].Selected = true;
            }
        }

        private void _deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btDelete_Click(sender, e);
        }
        
        private void _editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btEdit_Click(sender, e);
        }

        private void _moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveDown_Click(sender, e);
        }

        private void _moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveUp_Click(sender, e);
        }

        /// <summary>
        /// Goes through _btEdit.Enabled so that a double-click follows the same single-selection
        /// rule as the edit button.
        /// </summary>
        private void _SRDOView_DoubleClick(object sender, EventArgs e)
        {
            if (_btEdit.Enabled)
            {
                _btEdit_Click(sender, e);
            }
        }

        /// <summary>
        /// ItemCheck is raised before the check state changes, so NewValue is the state being
        /// applied. e.Index is used in _lViewNodes because that list matches the view order. The
        /// state is stored as SRDO.Enabled and the whole SRDO is saved at once.
        /// </summary>
        private void _SRDOView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            if (connector != null)
            {
                SRDOViewItem item = _lViewNodes[e.Index] as SRDOViewItem;
                item.SRDO.Enabled = (e.NewValue == CheckState.Checked);
                item.SRDO.SaveToConfig(connector);
            }
        }

        private void _SRDOView_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_bReadOnly)
            {
                // Enter is marked as handled even when editing is disabled, so the key goes no
                // further.
                if (e.KeyCode == Keys.Return)
                {
                    if (_btEdit.Enabled)
                    {
                        _btEdit_Click(sender, e);
                    }

                    e.Handled = true;
                }
                else if (e.KeyData == Keys.Apps)
                {
                    // Position is the item's top-left corner. Adding its height opens the menu
                    // just below the focused row, or at the top left if no row is focused.
                    Point p = Point.Empty;
                    if (_SRDOView.FocusedItem != null)
                    {
                        p = _SRDOView.FocusedItem.Position;
                        p.Y += _SRDOView.FocusedItem.Bounds.Height;
                    }
                    _contextMenuStrip.Show(_SRDOView, p);
                }
            }
        }

        /// <summary>
        /// Every selection change, including the clear done in _SRDOView_Leave, recomputes the
        /// button and menu states.
        /// </summary>
        private void _SRDOView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolbarButtons();
        }
               
        /// <summary>
        /// Deleting does not remove the entry from the configured list. The entry is disabled and
        /// its type is set to NO_TYPE, so it drops out of every view filtered to another type.
        /// </summary>
        private void DeleteSRDO(SRDOViewItem SRDONode)
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            if (connector != null)
            {
                SRDO srdo = SRDONode.SRDO;
                SRDO cpy = null;

                // When a default SRDO exists at the same index, the instance from _lEDSSRDOs
                // replaces the configured entry. It takes over the deleted SRDO's CRC and is
                // saved. Otherwise the configured SRDO is disabled in place.
                if (_lEDSSRDOs.TryGetValue(srdo.CommObjectIndex, out cpy))
                {
                    cpy.Enabled = false;
                    cpy.Type = SRDOType.NO_TYPE;
                    cpy.CRC = srdo.CRC;
                    cpy.SaveToConfig(connector);
                    _lConfigSRDOs[srdo.CommObjectIndex] = cpy;
                }
                else
                {
                    srdo.Enabled = false;
                    srdo.Type = SRDOType.NO_TYPE;
                    srdo.SaveToConfig(connector);
                }

            }
            Reload();
        }

        /// <summary>
        /// Removal is left to the parent SRDO, which receives the connector. No Reload happens
        /// here, because _btDelete_Click reloads once after the loop.
        /// </summary>
        private void DeleteSRDOMapping(SRDOMappingViewItem MappingNode)
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            if (connector != null)
            {
                MappingNode.Mapping.Parent.DeleteMapping(connector, MappingNode.Mapping);
            }
        }

        /// <summary>
        /// Entry point for outside callers. It is ignored while this control is notifying its own
        /// listener, so a listener that calls back cannot start the update again.
        /// </summary>
        public void OnUpdateToolbarButtons()
        {
            if (!_bUpdateToolbarEvent)
            {
                UpdateToolbarButtons();
            }
        }

        /// <summary>
        /// Hides every context menu item first and then shows only the ones that fit the current
        /// selection.
        /// </summary>
        private void UpdateToolbarButtons()
        {
            //Clear the context menu for the updates by selection change
            _addSRDOToolStripMenuItem.Visible = false;
            _addMappingToolStripMenuItem.Visible = false;
            _editToolStripMenuItem.Visible = false;
            _deleteToolStripMenuItem.Visible = false;
            _moveUpToolStripMenuItem.Visible = false;
            _moveDownToolStripMenuItem.Visible = false;
            _MoveSeperator.Visible = false;
            _AddSeperator.Visible = false;

            //Check if there are any free SRDOs  left for this device
            _srdoform.SetFormData(_SRDOType, _lEDSSRDOs, _lConfigSRDOs);
            // The add button is enabled only when the hidden form lists at least one free SRDO for
            // this type.
            _btAddSRDO.Enabled = (_srdoform.NumberOfItems != 0);

            //Check if SRDO can get deleted, move up or down and add mapping
            if (_SRDOView.SelectedItems.Count > 0)
            {
                //Every selection allows deletion
                _deleteToolStripMenuItem.Visible = true;

                // With one SRDO row selected, a mapping can be added unless its mappings are
                // read-only or the SRDO already carries 64 bits. Moving is disabled. With one
                // mapping row selected, it can move toward an existing sibling unless the parent's
                // mappings are read-only.
                if (_SRDOView.SelectedItems.Count == 1)
                {
                    if (_SRDOView.SelectedItems[0] is SRDOViewItem)
                    {
                        SRDOViewItem item = _SRDOView.SelectedItems[0] as SRDOViewItem;

                        _btAddMapping.Enabled = (!item.SRDO.IsMappingReadOnly && item.SRDO.BitDataLength < 64u);
                        _btMoveUp.Enabled = false;
                        _btMoveDown.Enabled = false;

                        _addMappingToolStripMenuItem.Visible = true;
                        _AddSeperator.Visible = true;
                    }
                    else if(_SRDOView.SelectedItems[0] is SRDOMappingViewItem)
                    {
                        SRDOMappingViewItem item = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;
                        _btMoveDown.Enabled = (item.Mapping.NextSibling != null && !item.Parent.SRDO.IsMappingReadOnly);
                        _btMoveUp.Enabled = (item.Mapping.PreviousSibling != null && !item.Parent.SRDO.IsMappingReadOnly);

                        _MoveSeperator.Visible = true;
                        _moveUpToolStripMenuItem.Visible = true;
                        _moveDownToolStripMenuItem.Visible = true;
                    }
                    
                    _btEdit.Enabled = true;
                    _editToolStripMenuItem.Visible = true;
                }
                else
                {
                    // With several rows selected, delete is the only action left available.
                    _btAddMapping.Enabled = false;
                    _btEdit.Enabled = false;
                    _btMoveUp.Enabled = false;
                    _btMoveDown.Enabled = false;
                }

                // A mapping of an SRDO with read-only mappings blocks deletion unless its SRDO row
                // is selected too. For example, selecting that SRDO together with one of its
                // mappings allows deletion, but the mapping alone does not. Any SRDO row whose
                // direction is read-only also blocks deletion.
                bool bCanDelete = true;

                // Check if any selected item can't be deleted, in this case disable the delete button
                foreach (ListViewItem node in _SRDOView.SelectedItems)
                {
                    if (node is SRDOMappingViewItem)
                    {
                        SRDOMappingViewItem item = node as SRDOMappingViewItem;

                        if (item.Mapping.Parent.IsMappingReadOnly && !_SRDOView.SelectedItems.Contains(item.Parent))
                        {
                            bCanDelete = false;
                            break;
                        }
                    }
                    else if(node is SRDOViewItem && (node as SRDOViewItem).SRDO.IsDirectionReadonly)
                    {
                        bCanDelete = false;
                        break;
                    }
                }

                _btDelete.Enabled = bCanDelete;
            }
            else
            {
                // With nothing selected, the context menu offers only add SRDO, and it is enabled
                // exactly like the toolbar button.
                _btEdit.Enabled = false;
                _btDelete.Enabled = false;
                _btAddMapping.Enabled = false;
                _btMoveUp.Enabled = false;
                _btMoveDown.Enabled = false;
                _addSRDOToolStripMenuItem.Visible = true;
                _addSRDOToolStripMenuItem.Enabled = _btAddSRDO.Enabled;

            }

            // The menu items copy the enabled state of their toolbar buttons, so both paths offer
            // the same actions.
            _addMappingToolStripMenuItem.Enabled = _btAddMapping.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;
            _editToolStripMenuItem.Enabled = _btEdit.Enabled;
            _deleteToolStripMenuItem.Enabled = _btDelete.Enabled;
        
            //Notify the property control to change the according editor states
            _bUpdateToolbarEvent = true;

            if(_UpdateControls!=null)
            {
                _UpdateControls.UpdateControls(this);
            }

            _bUpdateToolbarEvent = false;
        }

        /// <summary>
        /// Builds the rows from the configured SRDOs in ascending communication index order,
        /// because a SortedList enumerates by key. Only SRDOs whose Type equals this control's type
        /// are included, each followed by its mapping rows. All rows are then added to the view in
        /// one call. Any exception is swallowed, and EndUpdate always runs.
        /// </summary>
        private void UpdateViewNodes()
        {
            _SRDOView.BeginUpdate();

            try
            {
                _lViewNodes.Clear();
                _SRDOView.Items.Clear();

                foreach (SRDO srdo in _lConfigSRDOs.Values)
                {
                    // Only process the transmit SRDOs or receive SRDOs depending on what is needed
                    if (_SRDOType == srdo.Type)
                    {
                        SRDOViewItem viewNode = new SRDOViewItem(srdo);
                        _lViewNodes.Add(viewNode);
                        _lViewNodes.AddRange(viewNode.MappingItems.ToArray());
                    }
                }
                // Add the nodes to SRDOView
                if (_lConfigSRDOs != null)
                {
                    _SRDOView.Items.AddRange(_lViewNodes.ToArray());
                }

                // The toolbar is refreshed inside the rebuild, so the button states always match
                // the new rows.
                UpdateToolbarButtons();
            }
            catch
            {
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }

        private void SRDOEditorControl_Load(object sender, EventArgs e)
        {
            // Column widths are adjusted once, when the control is loaded.
            _SRDOView.AdjustColumnWidths();
        }

        private void _SRDOView_Leave(object sender, EventArgs e)
        {
            // Clearing the selection when focus leaves raises SelectedIndexChanged, so the toolbar
            // and the listener see an empty selection.
            _SRDOView.SelectedItems.Clear();
        }

        #endregion

        #region ICommands Members

        /// <summary>
        /// Mirrors the delete button, so outside callers follow the same read-only rules that
        /// UpdateToolbarButtons computed.
        /// </summary>
        public bool CanDelete
        {
            get { return _btDelete.Enabled; }
        }

        public bool CanSelectAll
        {
            get { return true; }
        }

        /// <summary>
        /// Selects every row, mapping rows included. The selection-change events refresh the
        /// toolbar.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _SRDOView.BeginUpdate();

                foreach (ListViewItem item in _SRDOView.Items)
                {
                    item.Selected = true;
                }
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }

        /// <summary>
        /// Asks for a yes or no answer and then runs the same path as the delete button. It does
        /// not check CanDelete itself.
        /// </summary>
        public void DeleteSelectedItems()
        {
            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
            {
                _btDelete_Click(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer container, which owns the context menu, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
