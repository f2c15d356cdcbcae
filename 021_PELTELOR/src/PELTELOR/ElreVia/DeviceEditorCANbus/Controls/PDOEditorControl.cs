/*
 * Edits the configured PDOs, kept in a list sorted by communication index, and shows those of one
 * PDO type as a flat list view: each PDO row is followed directly by one row per mapping. After a
 * change, each editing path (add PDO, add mapping, edit, delete, move, check toggle) updates
 * _lConfigPDOs or a PDO's mapping list, sets ConfigChanged and calls Reload. Reload rebuilds the
 * rows through UpdateViewNodes and restores the selection. UpdateViewNodes then calls
 * UpdateToolbarButtons, which also runs on every selection change and enables buttons and shows
 * the matching context-menu items. Editor must be assigned before any edit, because node IDs and
 * ConfigChanged go through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	public partial class PDOEditorControl : UserControl, ICommands
	{
		#region Fields
		/// <summary>
		/// Supplies the connector frame, node ID, object dictionary and stack features; null until
		/// Editor is set, so handlers that use it need that first.
		/// </summary>
		private CANopenRemoteDeviceConnectorEditor _editor = null;

        /// <summary>
        /// When true, adding PDOs and mappings and deleting PDO rows are disabled, and every
        /// mapping row is marked read-only on the next rebuild.
        /// </summary>
        private bool _bAutoConfigPDOMapping = false;

		private bool _bReadOnly = false;
		private bool _bConfigChanged = false;
		/// <summary>
		/// Configured PDOs keyed by communication index; it may hold PDOs of both types, and only
		/// those matching PDOType are shown.
		/// </summary>
		private SortedList<UInt32,PDO> _lConfigPDOs = new SortedList<UInt32,PDO>();
		/// <summary>
		/// Passed with the configured list to AddPDOForm, which works out from both which PDOs can
		/// still be added.
		/// </summary>
		private SortedList<UInt32,PDO> _lEDSPDOs = new SortedList<UInt32,PDO>();
		/// <summary>
		/// Mirrors the view's rows in display order, so a view row index is also an index here;
		/// Select and the check handler rely on that.
		/// </summary>
		private List<ListViewItem> _lViewNodes = new List<ListViewItem>();
        private PDOType _PDOType = PDOType.TPDO;
        /// <summary>
        /// Never shown; it is only refilled to count how many PDOs could still be added.
        /// </summary>
        private AddPDOForm _AddNewPDO = new AddPDOForm();
		#endregion

		#region init
		public PDOEditorControl()
		{

			InitializeComponent();
			// Set after InitializeComponent because the tool strip must already exist.
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
		}
		#endregion

		#region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SortedList<UInt32,PDO> ConfigPDOs
		{
			get { return _lConfigPDOs; }
			// Replaces the list reference only; the view shows it after the next Reload.
			set { _lConfigPDOs = value; }
		}

		public CANopenRemoteDeviceConnectorEditor Editor
		{
			set { _editor = value; }
		}

		public SortedList<UInt32,PDO> EDSPDOs
		{
			set { _lEDSPDOs = value; }
		}

		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set 
			{
				// Locks the view, toolbar and context menu together; the key handler checks the
				// same flag.
				_bReadOnly = value;
                _PDOView.ReadOnly = value;
				_toolStrip.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
			}
		}

        public bool AutoConfigPDOMapping
        {
            set
            {
                // Takes effect on the next UpdateViewNodes or UpdateToolbarButtons; the setter
                // itself does not refresh the view.
                if (value != _bAutoConfigPDOMapping)
                {
                    _bAutoConfigPDOMapping = value;
                }
            }
        }
        
        public bool ConfigChanged
		{
			get { return _bConfigChanged; }
			set 
			{
                // Only the false-to-true transition calls GetConnector with true; setting false,
                // or true again, skips that call.
                if (value && !_bConfigChanged)
                {
                    _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                }
				// Setting false only clears the flag, without any call to the editor.
				_bConfigChanged = value; 
			}
		}

        [Browsable(true)]
        [DefaultValue(PDOType.TPDO)]
        public PDOType PDOType
        {
            // Decides which PDOs UpdateViewNodes shows and whether dialogs are opened in TPDO
            // mode.
            get { return _PDOType; }
            set { _PDOType = value; }
        }

        #endregion

        /// <summary>
        /// Opens the properties dialog of the PDO with the given communication index.
        /// </summary>
        /// <param name="uiCommIndex">Communication object index of the PDO</param>
        /// <returns>true if a PDO with the given index was found and its properties dialog was opened, otherwise false</returns>
        public bool TryOpenPDOProperties(UInt32 uiCommIndex)
        {
            // Checks PDO rows only; the selection is cleared first so the opened PDO is the only
            // selected row.
            foreach (ListViewItem node in _PDOView.Items)
            {
                PDOViewItem pdo = node as PDOViewItem;
                if (null == pdo) continue;
                if (pdo.pdo.uiPDOIndex != uiCommIndex) continue;
                _PDOView.SelectedItems.Clear();
                pdo.Selected = true;
                EditPDO(pdo.pdo);
                return true;
            }
            return false;
		}

		#region Processing
		/// <summary>
		/// Remembers the first selected row, rebuilds, and, only while the view has focus,
		/// reselects that row or the row before it if the list shrank. Example: row 5 selected and
		/// 5 rows left (0 to 4), so row 4 is selected; with 3 rows left, nothing is.
		/// </summary>
		public void Reload()
		{
			int iindex = -1;
			if (_PDOView.SelectedItems.Count >= 1)
			{
				iindex = _PDOView.SelectedItems[0].Index;
			}
			UpdateViewNodes();
			if ((	(_PDOView.Focused)
					&&(iindex >= 0) ) )
			{
				if (_PDOView.Items.Count > iindex)
				{
					_PDOView.Items[iindex].Selected = true;
					_PDOView.Items[iindex].Focused = true;
					_PDOView.Items[iindex].EnsureVisible();
				}
				else if (  (iindex>0)
							&&(_PDOView.Items.Count > iindex-1))
				{
					_PDOView.Items[iindex-1].Selected = true;
					_PDOView.Items[iindex-1].Focused = true;
					_PDOView.Items[iindex-1].EnsureVisible();
				}
			}
		}
		#endregion

		#region Event handling
		private void _addMappingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_btAddMapping_Click(sender,e);
		}

		private void _addPDOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_btAddPDO_Click(sender,e);
		}

		/// <summary>
		/// Expects the first selected row to be a PDO row; the button is enabled only when exactly
		/// one PDO row is selected.
		/// </summary>
		private void _btAddMapping_Click(object sender, EventArgs e)
		{
			PDO pdo = (_PDOView.SelectedItems[0] as PDOViewItem).pdo;
			using(RemoteDeviceSDOSelect sdonew = new RemoteDeviceSDOSelect())
			{
				UInt32 nodeId = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                sdonew.SetPDOMappingMode(_editor.OD, nodeId,this.PDOType == PDOType.TPDO, pdo, null);
				if(sdonew.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						_PDOView.BeginUpdate();
						PDOMapping[] arMapping;
						// With several entries chosen the dialog fills an array; otherwise one new
						// mapping is filled and the count is set to 1.
						int Result = sdonew.GetNumberSelected();
						if(Result > 1)
						{
							arMapping = new PDOMapping[Result];
							sdonew.GetFormData(arMapping);
						}
						else
						{
							// keep code below for downward compatibility:
							arMapping = new PDOMapping[1];
							arMapping[0] = new PDOMapping();
							sdonew.GetFormData(arMapping[0]);
							Result = 1;
						}
						// Adds the new lengths to the PDO's current bit length. Example: 48 plus
						// 16 and 8 gives 72, over 64, so an error is shown and nothing is added,
						// though ConfigChanged and Reload still run.
						UInt32 uiNewBitLength = pdo.PDOBitLength;
						for(int i = 0; i < arMapping.Length; i++)
						{
							uiNewBitLength += arMapping[i].uiLength;
						}
						if(uiNewBitLength > 64)
						{
							APEnvironment.Engine.MessageService.Error(Strings.MaxSizeOfPdoReached);
						}
						else
						{
							pdo.pdomapping.AddRange(arMapping);
						}
						int iindex = _PDOView.SelectedItems[0].Index;
						int iMaps = pdo.pdomapping.Count;
						ConfigChanged = true;
						Reload();
						// Reload has rebuilt the rows, so each new mapping is reselected by its
						// position in the PDO's mapping list.
						if(arMapping != null && arMapping.Length > 0)
						{
							_PDOView.SelectedIndices.Clear();
							foreach(PDOMapping map in arMapping)
							{
								Select(pdo.uiPDOIndex, pdo.pdomapping.IndexOf(map));
							}
						}
					}
					finally
					{
						_PDOView.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Focuses the view and adds the first matching PDO row to the current selection without
		/// clearing it; any exception is swallowed.
		/// </summary>
		public void Select(UInt32 uiPDOIndex)
		{
			_PDOView.Focus();
			try
			{
				foreach(ListViewItem pdoNode in _lViewNodes)
				{
					if (pdoNode is PDOViewItem
						&&(pdoNode as PDOViewItem).pdo.uiPDOIndex==uiPDOIndex)
					{
						// The _lViewNodes index equals the view index because UpdateViewNodes adds
						// the rows in the same order.
						_PDOView.SelectedIndices.Add(_lViewNodes.IndexOf(pdoNode));
						pdoNode.Focused = true;
						pdoNode.EnsureVisible();
						break;
					}
				}
			}
			catch
			{
			}
		}

        public void Select(UInt32 uiPDOIndex, int iMappingNumber)
        {
            _PDOView.Focus();
			try
			{
				foreach(ListViewItem pdoNode in _lViewNodes)
				{
					if (pdoNode is PDOViewItem
                        && (pdoNode as PDOViewItem).pdo.uiPDOIndex == uiPDOIndex)
                    {
                        // Counts rows from the PDO row. Example: PDO row at 3 and mapping 0 give
                        // row 4; -1 gives the PDO row itself. An index past the end throws and is
                        // silently caught.
                        int indexOfListItem = _lViewNodes.IndexOf(pdoNode) + iMappingNumber + 1;
						_PDOView.SelectedIndices.Add(indexOfListItem);
						_lViewNodes[indexOfListItem].Focused = true;
						_lViewNodes[indexOfListItem].EnsureVisible();
						break;
					}
				}
			}
			catch
			{
			}
        }

		private void _btAddPDO_Click(object sender, EventArgs e)
		{
			using(AddPDOForm pdonew = new AddPDOForm())
			{
				// Gives the dialog the current type and both lists so it can offer only PDOs that
				// are still available.
				pdonew.SetFormData(PDOType, _lEDSPDOs, _lConfigPDOs);
				if (DialogResult.OK == pdonew.ShowDialog(this))
				{
					try
					{
						_PDOView.BeginUpdate();
						_PDOView.SelectedIndices.Clear();

						List<PDO> pdoList = pdonew.GetFormData();

                        uint nodeId = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
			            foreach (PDO pdo in pdoList)
						{
                            // A generic COB-ID formula is evaluated with the device's node ID and
                            // written straight into the PDO's COB-ID.
                            if (COBIDFormulaParser.NeedsCalculation(pdo.stGenericCobID))
                            {
                                COBIDFormulaParser.CalculateCOBID(nodeId, pdo.stGenericCobID, out pdo.pdodata.uiCobID);
                            }
							// SortedList.Add throws on an index already present, which leaves the
							// loop with the earlier PDOs already added.
							_lConfigPDOs.Add(pdo.uiPDOIndex,pdo);
						}
						ConfigChanged = true;
						Reload();

						foreach(PDO pdo in pdoList)
						{
							// Mapping number -1 selects each new PDO row itself.
							Select(pdo.uiPDOIndex, -1);
						}
					}
					finally
					{
						_PDOView.EndUpdate();
					}
				}
			}
		}

		private void _btDelete_Click(object sender, EventArgs e)
		{
			// Answering No cancels; Yes is passed as the default choice.
			if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion,PromptChoice.YesNo,PromptResult.Yes) == PromptResult.No)
			{
				return;
			}
			try
			{
				_PDOView.BeginUpdate();
				// Each selected row is handled by its type; removing a PDO by key also drops its
				// mappings from the configuration.
				foreach(ListViewItem selectionNode in _PDOView.SelectedItems)
				{
					if (selectionNode is PDOViewItem)
						DeletePDO(selectionNode as PDOViewItem);
					else if (selectionNode is PDOMappingViewItem)
						DeletePDOMapping(selectionNode as PDOMappingViewItem);
				}
				// Set even when a delete helper returned early because no connector was obtained.
				ConfigChanged = true;
			}
			finally
			{
				_PDOView.EndUpdate();
			}
			// Runs after EndUpdate so the rebuild and selection restore happen on a live view.
			Reload();
		}

		private void EditPDO(PDO PDO)
		{
			using(PDOPropertiesForm pdoedit = new PDOPropertiesForm())
			{
				UInt32 nodeId = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                pdoedit.SetFormData(PDOType == PDOType.TPDO, PDO,nodeId, _editor.SupportedStackFeatures);
				if(pdoedit.ShowDialog(this) == DialogResult.OK)
				{
					// Copies the dialog values into the PDO, then CalcCobID recomputes its COB-ID
					// for this node ID.
					pdoedit.GetFormData(PDO);
                    CobIDHelper.CalcCobID(nodeId, PDO);
					ConfigChanged = true;
				}
				// Reloads even on cancel, which also refreshes the button states.
				Reload();
			}
		}

		private void EditMapping(PDOMapping mapping, PDO PDO)
		{
			UInt32 nodeId = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
			using (RemoteDeviceSDOSelect sdoedit = new RemoteDeviceSDOSelect())
			{
				sdoedit.SetPDOMappingMode(_editor.OD, nodeId,PDOType == PDOType.TPDO, PDO, mapping);
				if( sdoedit.ShowDialog(this) == DialogResult.OK)
				{
					// Updates the mapping object in place, so the PDO's mapping list needs no
					// change.
					sdoedit.GetFormData(mapping);
					ConfigChanged = true;
				}
			}
			Reload();
		}

		private void _btEdit_Click(object sender, EventArgs e)
		{
			// Works on the first selected row only; the button is enabled only when exactly one
			// row is selected.
			if (_PDOView.SelectedItems[0] is PDOViewItem)
			{
				PDO pdo = (_PDOView.SelectedItems[0] as PDOViewItem).pdo;
				EditPDO(pdo);
			}
			else if (_PDOView.SelectedItems[0] is PDOMappingViewItem)
			{
				PDOMapping mapping = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Mapping;
				PDO pdo = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Parent.pdo;
				EditMapping(mapping, pdo);
			}
			return;
		}

		private void _btMoveDown_Click(object sender, EventArgs e)
		{
			PDOMappingViewItem selItem = _PDOView.SelectedItems[0] as PDOMappingViewItem;
			PDOMapping mapping = selItem.Mapping;
			PDO pdo = selItem.Parent.pdo;
			int index = pdo.pdomapping.IndexOf(mapping);
			// Swaps the mapping with the next one; the button is enabled only when it is not the
			// last. Example: index 1 of 3 swaps with index 2.
			pdo.pdomapping[index] = pdo.pdomapping[index+1];
			pdo.pdomapping[index+1] = mapping;
			selItem.Selected = false;
			// The row below is selected before Reload so the moved mapping stays selected once the
			// rows are rebuilt.
			_PDOView.Items[selItem.Index+1].Selected = true;
			ConfigChanged = true;
			Reload();
		}

		private void _btMoveUp_Click(object sender, EventArgs e)
		{
			PDOMappingViewItem selItem = _PDOView.SelectedItems[0] as PDOMappingViewItem;
			PDOMapping mapping = selItem.Mapping;
			PDO pdo = selItem.Parent.pdo;
			int index = pdo.pdomapping.IndexOf(mapping);
			// Mirror of move down; enabled only when the mapping is not the first, so index-1 is
			// at least 0.
			pdo.pdomapping[index] = pdo.pdomapping[index-1];
			pdo.pdomapping[index-1] = mapping;
			selItem.Selected = false;
			_PDOView.Items[selItem.Index-1].Selected = true;
			ConfigChanged = true;
			Reload();
		}

		private void _deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_btDelete_Click(sender,e);
		}

		private void _editToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_btEdit_Click(sender,e);
		}

		private void _moveDownToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_btMoveDown_Click(sender,e);
		}

		private void _moveUpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_btMoveUp_Click(sender,e);
		}

		private void _PDOView_DoubleClick(object sender, EventArgs e)
		{
			// Opens the editor only when the Edit button is enabled for the current selection.
			if (_btEdit.Enabled)
				_btEdit_Click(sender,e);
		}

		private void _PDOView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			(_lViewNodes[e.Index] as PDOViewItem).pdo.Enabled = (CheckState.Checked == e.NewValue);
			// The row is treated as a PDO row and its Enabled flag follows the new check state;
			// the rows are then rebuilt inside the check event.
			ConfigChanged = true;
			Reload();
		}

		private void _PDOView_KeyDown(object sender, KeyEventArgs e)
		{
			if (!_bReadOnly)
			{
				// Return edits the selected row and is marked handled so the view does not process
				// it further.
				if (e.KeyCode == Keys.Return)
				{
					if (_btEdit.Enabled)
						_btEdit_Click(sender,e);
					e.Handled = true;
				}
				if (e.KeyData == Keys.Apps)
				{
					// Opens the context menu just below the focused row, or at the top left if no row is focused.
					Point screenPoint = Point.Empty;
					if (_PDOView.FocusedItem != null)
					{
						screenPoint = _PDOView.FocusedItem.Position;
						screenPoint.Y += _PDOView.FocusedItem.Bounds.Height;
					}
					_contextMenuStrip.Show(_PDOView,screenPoint);
				}
			}
		}

		private void _PDOView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Any selection change recomputes which buttons and menu items apply.
			UpdateToolbarButtons();
		}
		#endregion

		#region Helper
		private void DeletePDO(PDOViewItem PDONode)
		{
			// Without a connector from the frame the PDO is kept.
			if (null == _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true)) return;
			PDO pdo = PDONode.pdo;
			_lConfigPDOs.Remove(pdo.uiPDOIndex);
		}

		private void DeletePDOMapping(PDOMappingViewItem MappingNode)
		{
			if (null == _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true)) return;
			// Removes only the mapping from its parent PDO; the PDO stays configured.
			MappingNode.Parent.pdo.pdomapping.Remove(MappingNode.Mapping);
		}

		private void UpdateToolbarButtons()
		{
            // The hidden form is refilled with the current lists so NumberOfItems shows how many
            // PDOs can still be added.
            _AddNewPDO.SetFormData(PDOType, _lEDSPDOs, _lConfigPDOs);
			_btAddPDO.Enabled = _AddNewPDO.NumberOfItems > 0 && !_bAutoConfigPDOMapping;
			// Every context item is hidden first, then only those matching the selection are shown
			// again.
			_addPDOToolStripMenuItem.Visible = false;
			_addMappingToolStripMenuItem.Visible = false;
			_editToolStripMenuItem.Visible = false;
			_deleteToolStripMenuItem.Visible = false;
			_moveUpToolStripMenuItem.Visible = false;
			_moveDownToolStripMenuItem.Visible = false;
			_MoveSeperator.Visible = false;
			_AddSeparator.Visible = false;

			if(_PDOView.SelectedItems.Count > 0)
			{
				_deleteToolStripMenuItem.Visible = true;
				if(_PDOView.SelectedItems.Count == 1)
				{
					if(_PDOView.SelectedItems[0] is PDOViewItem)
					{
						PDOViewItem selected = _PDOView.SelectedItems[0] as PDOViewItem;
						// Example: a PDO already using 64 bits cannot take another mapping.
						_btAddMapping.Enabled =    !selected.pdo.IsPDOMappingReadonly 
                                                && selected.pdo.PDOBitLength < 64
                                                && !_bAutoConfigPDOMapping;
						_btMoveUp.Enabled = false;
						_btMoveDown.Enabled = false;
						_btEdit.Enabled = true;
						_addMappingToolStripMenuItem.Visible = true;
						_AddSeparator.Visible = true;
					}
					else if(_PDOView.SelectedItems[0] is PDOMappingViewItem)
					{
						PDOMappingViewItem selected = _PDOView.SelectedItems[0] as PDOMappingViewItem;
						PDO pdo = selected.Parent.pdo;
						int index = pdo.pdomapping.IndexOf(selected.Mapping);
						// Example: index 2 of 3 mappings equals Count-1, so move down is disabled.
						_btMoveDown.Enabled = index < pdo.pdomapping.Count-1 && !selected.ReadOnly;
						_btMoveUp.Enabled = index != 0 && !selected.ReadOnly;
						_btEdit.Enabled = !selected.ReadOnly;
						_MoveSeperator.Visible = true;
						_moveUpToolStripMenuItem.Visible = true;
						_moveDownToolStripMenuItem.Visible = true;
					}
					_editToolStripMenuItem.Visible = true;
				}
				else
				{
					_btAddMapping.Enabled = false;
					_btEdit.Enabled = false;
					_btMoveUp.Enabled = false;
					_btMoveDown.Enabled = false;
				}

				// Deletion is refused for a read-only mapping whose PDO is not also selected, for
				// a read-only PDO, and for any PDO row while auto-configuration is on.
				bool bCanDelete = true;
				foreach(ListViewItem selected in _PDOView.SelectedItems)
				{
					if (selected is PDOMappingViewItem)
					{
						PDOMappingViewItem mapping = selected as PDOMappingViewItem;
						if (!mapping.ReadOnly
							||_PDOView.SelectedItems.Contains(mapping.Parent)) continue;
						bCanDelete = false;
						break;
					}
					if (selected is PDOViewItem)
					{
						if ((selected as PDOViewItem).ReadOnly || _bAutoConfigPDOMapping)
						{
							bCanDelete = false;
							break;
						}
					}
				}
				_btDelete.Enabled = bCanDelete;
			}
			else
			{
				_btEdit.Enabled = false;
				_btDelete.Enabled = false;
				_btAddMapping.Enabled = false;
				_btMoveUp.Enabled = false;
				_btMoveDown.Enabled = false;
                // With nothing selected, the Add PDO menu item appears only when
                // auto-configuration is off.
                if (!_bAutoConfigPDOMapping)
                {
                    _addPDOToolStripMenuItem.Visible = true;
                    _addPDOToolStripMenuItem.Enabled = _btAddPDO.Enabled;
                }
			}
			// Menu items copy the enabled state of their toolbar buttons.
			_addMappingToolStripMenuItem.Enabled = _btAddMapping.Enabled;
			_moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
			_moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;
			_editToolStripMenuItem.Enabled = _btEdit.Enabled;
			_deleteToolStripMenuItem.Enabled = _btDelete.Enabled;
		}

		private void UpdateViewNodes()
		{
			_PDOView.BeginUpdate();
			try
			{
				_lViewNodes.Clear();
				_PDOView.Items.Clear();
                foreach (PDO pdo in _lConfigPDOs.Values)
			    {
				    // Only PDOs of this control's type become rows.
				    if (_PDOType != pdo.Type) continue;
				    PDOViewItem viewPDO = new PDOViewItem(pdo);
				    _lViewNodes.Add(viewPDO);
				    List<PDOMappingViewItem> mappingItems = viewPDO.MappingItems;
				    foreach (PDOMappingViewItem mappingNode in mappingItems)
				    {
                        // Mapping rows become read-only whenever auto-configuration is on.
                        mappingNode.ReadOnly = _bAutoConfigPDOMapping;
				    }
				    _lViewNodes.AddRange(mappingItems.ToArray());
			    }
			    if (null != _lConfigPDOs) _PDOView.Items.AddRange(_lViewNodes.ToArray());
			    // Button states follow the rebuilt rows, which start with nothing selected.
			    UpdateToolbarButtons();
			} 
            catch {
			} 
            finally
			{
				_PDOView.EndUpdate();
			}
			// Runs after EndUpdate so the widths are measured on the new rows.
			_PDOView.AdjustColumnWidths();
		}

		#endregion

		private void _PDOView_Leave(object sender, EventArgs e)
		{
			// Clearing the selection raises a selection change, so the buttons are refreshed as
			// for an empty selection.
			_PDOView.SelectedItems.Clear(); // deselect all
		}

        #region ICommands Members

        public bool CanDelete
        {
            // Follows the delete button, so the same selection rules apply.
            get { return _btDelete.Enabled; }
        }

        public bool CanSelectAll
        {
            get { return true; }
        }

        public void SelectAll()
        {
            try
            {
                _PDOView.BeginUpdate();
                foreach (ListViewItem node in _PDOView.Items)
                {
                    // Selects every row, PDO and mapping alike, inside one update.
                    node.Selected = true;
                }
            }
            finally
            {
                _PDOView.EndUpdate();
            }
        }

        public void DeleteSelectedItems()
        {
            // Goes through the delete handler, so the confirmation prompt is still shown.
            _btDelete_Click(this, EventArgs.Empty);
        }

        #endregion


    }
}
