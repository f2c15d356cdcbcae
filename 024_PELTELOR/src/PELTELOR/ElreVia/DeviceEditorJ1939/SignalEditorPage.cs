/*
 * Edits the J1939 parameter groups (PGs) and their signals for one connector, either the transmit
 * or the receive side, chosen at construction. SetEditor must run first, since almost every member
 * goes through _editor. Reload asks _PGHelper to load the PG list from the connector and
 * ReloadPGList builds a fresh tree model from it; the tree's selection drives the property grid
 * and the buttons. Add, delete, property-grid and model-change events all end in SetProjectChange,
 * which sets _bChanged, and Save writes the helper's list back only on commit. Connector parameter
 * changes from outside set _bNeedsReload so that the next Reload rebuilds the page.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System.ComponentModel;
using System.Collections;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public partial class SignalEditorPage: EditorPageBase, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, IVisibleEditor, ICommands
    {
        /// <summary>
        /// Holds the PG list that the tree shows and that Save writes back; PGs and signals are
        /// added to and removed from this list directly.
        /// </summary>
        private J1939PGConfigHelper _PGHelper;
        private IConnectorEditor _editor;

        //Server side properties changed?
        private bool _bNeedsReload = true;

        /// <summary>
        /// Fixed by the constructor; chooses the transmit or receive behaviour, the page name, the
        /// help topic and which parameter IDs trigger a reload.
        /// </summary>
        private bool _bTxSignals;
        /// <summary>
        /// Each dialog is kept between clicks and rebuilt only when its inputs change; see the add
        /// handlers.
        /// </summary>
        private AddPGDialog _AddPGDialog;
        private AddSignalDialog _AddSignalDialog;

        private PropertyContainer properties = new PropertyContainer();

        /// <summary>
        /// Replaced by each ReloadPGList call and null until the first one, so the add and property
        /// handlers need a prior reload.
        /// </summary>
        private ConfigPGSelectModel _model;

        //flag indicating that a reload triggers the change event -> reload not necessary
        private bool _bReloadActive;
        //flag, indicating that the page data is being saved
        private bool _bSaveActive;

        /// <summary>
        /// Set by SetProjectChange and cleared by Save; a commit with this false writes nothing.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Taken from the associated device in SetEditor and updated by the ECU_LOCALDEVICE
        /// parameter; decides whether P2P transmit PGs are shown and whether transmit properties
        /// are hidden.
        /// </summary>
        private bool _bLocalDevice;

        private bool _bIsOnline;
        private bool _bIsVisible;

        public SignalEditorPage(bool TxSignals)
        {
            InitializeComponent();
            _bTxSignals = TxSignals;
            _btAddSignal.Enabled = true;
            // _bTxSignals has to be assigned before the helper is built, because the helper
            // receives it.
            _PGHelper = new J1939PGConfigHelper(_bTxSignals);
        }

        public int ConnectorId
        {
            get
            {
                // Needs SetEditor to have been called with a non-null editor first.
                return _editor.ConnectorId;
            }
        }

        /// <summary>
        /// Runs after the user edits a property of the selected node or nodes, then marks the page
        /// as changed.
        /// </summary>
        private void _propertyGrid_PropertyValueChanged(object s,
                                                        PropertyValueChangedEventArgs e)
        {
            if (_PGList.SelectedNodes.Count > 0)
            {
                // The cast assumes the grid shows CustomProperty items, which holds for the
                // PropertyList objects set by SetPropertyGrid and the selection handler.
                CustomProperty prop = ((CustomPropertyDescriptor)e.ChangedItem.PropertyDescriptor).Property;

                // A new bit position or identifier can change the signal order, so the siblings
                // under the first selected node's parent are sorted again with
                // SignalBitPostionComparer; top-level nodes have no parent and are not sorted.
                if (prop.Key == (uint)J1939ConfigurationFactory.PropertyKeys.eBitpos ||
                    prop.Key == (uint)J1939ConfigurationFactory.PropertyKeys.eIdentifier)
                {
                    ITreeTableNode node = _PGList.GetModelNode(_PGList.SelectedNodes[0]);
                    if (node.Parent != null)
                    {
                        _model.Sort(node.Parent, true, new SignalBitPostionComparer());
                    }
                }
                //Baugruppe aktualisieren
                foreach (TreeTableViewNode node in _PGList.SelectedNodes)
                {
                    // Top-level nodes keep index -1; a child uses its position under the parent,
                    // read after the sort above.
                    int index = -1;
                    ITreeTableNode change = _PGList.GetModelNode(node);
                    if (change.Parent != null)
                        index = change.Parent.GetIndex(change);
                    // Changed reaches _model_Changed, which calls SetProjectChange as well; this
                    // also redraws the edited rows.
                    _model.RaiseChanged(new TreeTableModelEventArgs(change.Parent, index, change));

                }
            }
            

            this._propertyGrid.Refresh();
            SetProjectChange(s, e);
        }

        


        /// <summary>
        /// Shows the PropertyList of a PG or signal node; any other node type leaves the grid's
        /// previous object in place.
        /// </summary>
        private void SetPropertyGrid(TreeTableViewNode node)
        {
            ITreeTableNode model = _PGList.GetModelNode(node);

            if (model is ConfigPGNode)
            {
                _propertyGrid.SelectedObject = (model as ConfigPGNode).ItemData.PropertyList;
            }

            else if (model is ConfigSignalNode)
            {
                _propertyGrid.SelectedObject = (model as ConfigSignalNode).ItemData.PropertyList;
            }
        }

        /// <summary>
        /// Passing null detaches the ParameterChanged handler and clears the editor; any other
        /// value attaches the handler and reads the local-device flag from the associated device.
        /// </summary>
        internal void SetEditor(IConnectorEditor editor)
        {
            if (editor == null && _editor != null) //sets editor to null
            {
                _editor.ConnectorEditorFrame.ParameterChanged -= _ehParameterChanged;
                _editor = null;
            }
            else
            {
                _editor = editor;

                _editor.ConnectorEditorFrame.ParameterChanged += _ehParameterChanged;
                _bLocalDevice = J1939Helper.IsLocalDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            }
        }

        /// <summary>
        /// Decides whether an external connector parameter change makes the shown PG list stale.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Save sets this flag, so parameter writes made by this page's own save do not cause a
            // reload.
            if (_bSaveActive)
            {
                return;
            }

            // A local-device change marks the project changed, updates _bLocalDevice and the
            // helper, and rebuilds the list at once. It does not return, so _bNeedsReload is also
            // set below.
            if (e.Parameter.Id == J1939Constants.ECU_LOCALDEVICE)
            {
                IConverterFromIEC numConvertor = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                
                SetProjectChange(sender, e);
                _bLocalDevice = numConvertor.GetBoolean(e.Parameter.Value);
                _PGHelper.OnLocalDeviceChanged(_editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true));
                ReloadPGList();
            }
            else if (_bTxSignals)
            {
                // On the transmit page only IDs from FIRST_TXPG_OFFLINE_ID up to, but not
                // including, FIRST_RXPG_OFFLINE_ID count. IDs where Id - 3 is a multiple of 4 are
                // skipped as well: 11 gives 8 % 4 == 0 and is ignored, while 12 gives 1 and leads
                // to a reload.
                if ((e.Parameter.Id < J1939Constants.FIRST_TXPG_OFFLINE_ID) ||
                    (e.Parameter.Id >= J1939Constants.FIRST_RXPG_OFFLINE_ID) ||
                    ((e.Parameter.Id - 3) % 4 == 0))
                    return;
            }
            else
            {//Rx
                // The receive page counts IDs from FIRST_RXPG_OFFLINE_ID upward, with the same
                // rule for skipping Id - 3 multiples of 4.
                if ((e.Parameter.Id < J1939Constants.FIRST_RXPG_OFFLINE_ID) ||
                    ((e.Parameter.Id - 3) % 4 == 0))
                    return;
            }
            _bNeedsReload = true;
        }

        public override string PageName
        {
            get
            {
                if (_bTxSignals)
                {
                    return Strings.DeviceTxSignalsPageName;
                }
                else
                {
                    return Strings.DeviceRxSignalsPageName;
                }
            }
        }

        public override byte EditorPageSelectionIdentifier
        {
            get
            {
                return 1; // first page to the right of the last predefined page, which are the interface settings
            }
        }
        
        /// <summary>
        /// Always reports 0, and any value assigned is discarded.
        /// </summary>
        public override uint EditorPagePosition
        {
            get { return 0; }
            set { }
        }

        #region IEditorPageAppearance2 Members

        public string PageIdentifier
        {
            get { return "SignalEditorPage"; }
        }

        #endregion

        #region IHasOnlineMode Members

        public bool HasOnlineMode
        {
            get { return false; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A new list is built on each call.
                return new List<Control> { _PGList, _propertyGrid};
            }
        }

        public bool IsOnline
        {
            set
            {
                // Only a real change of state does anything, which keeps repeated assignments from
                // redrawing the page.
                if (_bIsOnline != value)
                {
                    _bIsOnline = value;
                    _propertyGrid.ReadOnly = _bIsOnline;
                    _propertyGrid.Refresh();
                    // While online UpdateButtons leaves the buttons as they are; after going back
                    // offline it sets them again from the current selection.
                    UpdateButtons();

                    _PGList.ReadOnly = _bIsOnline;
                    // Every top-level node raises Changed so the rows are redrawn with the new
                    // read-only state. SetProjectChange ignores these while _bReloadActive is set.
                    bool bReloadActive = _bReloadActive;
                    // The previous value is restored rather than set to false, so a reload that is
                    // already running keeps its suppression.
                    _bReloadActive = true;
                    try
                    {
                        for (int i = 0; i < _PGList.Model.Sentinel.ChildCount; i++)
                        {
                            ITreeTableNode node = _PGList.Model.Sentinel.GetChild(i);
                            _PGList.Model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, -1, node));
                        }
                    }
                    finally
                    {
                        _bReloadActive = bReloadActive;
                    }
                }
            }
        }

        #endregion

        #region EditorPageBase abstract functions

        /// <summary>
        /// Does nothing unless _bNeedsReload is set. It starts true, so the first call always
        /// loads. _bReloadActive keeps the model events raised while rebuilding from marking the
        /// project changed.
        /// </summary>
        public void Reload()
        {
            if (_bNeedsReload)
            {
                _bNeedsReload = false;
                _bReloadActive = true;

                // Reads the connector with false, while Save and SetProjectChange pass true.
                _PGHelper.LoadPGsFromConfig(_editor.ConnectorEditorFrame.GetConnector(ConnectorId, false));

                ReloadPGList();

                UpdateButtons();
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Writes only when bCommit and _bChanged are both true. _bChanged is cleared before the
        /// write, and _bSaveActive makes _ehParameterChanged ignore the parameter changes the write
        /// causes.
        /// </summary>
        public void Save(bool bCommit, UniqueVariableCreator variableCreator)
        {
            //only update parameters and output devices itz commit (to avoid annoying GUI redraws eg. Insert/Remove nodes in device tree)
            if (bCommit)
            {
                if (_bChanged)
                {
                    _bSaveActive = true;
                    _bChanged = false;
                    IConnector Connector = _editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    _PGHelper.SavePGsToConfig(Connector, variableCreator);
                    _bSaveActive = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Every edit path goes through here. It is ignored during a reload, otherwise it sets
        /// _bChanged and fetches the connector with true, discarding the result; sender and e are
        /// not used, so callers may pass null.
        /// </summary>
        private void SetProjectChange(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bChanged = true;
                _editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);
            }
        }

        private void _btAddPG_Click(object sender, EventArgs e)
        {
            // Stays empty when no J1939 manager device is found, and the dialog is then built with
            // an empty path.
            string sDatabasePath = string.Empty;
            IDeviceObject localDevice = J1939Helper.GetJ1939ManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));

            if (localDevice != null)
            {
                sDatabasePath = J1939Helper.GetCurrentDatabasePath(localDevice);
            }
            bool bLocalDevice = J1939Helper.IsLocalDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));

            // The cached dialog is thrown away when the device's local status has changed since it
            // was built, or when the database path differs.
            if (_AddPGDialog != null && (_AddPGDialog.LocalDevice != bLocalDevice))
            {
                _AddPGDialog.Dispose();
                _AddPGDialog = null;
            }

            if (_AddPGDialog == null)
            {
                _AddPGDialog = new AddPGDialog(sDatabasePath, bLocalDevice, _bTxSignals);
            }
            else if (!_AddPGDialog.sDatabasePath.Equals(sDatabasePath))
            {
                _AddPGDialog.Dispose();
                _AddPGDialog = new AddPGDialog(sDatabasePath, bLocalDevice, _bTxSignals);
            }
                         
            
            if (_AddPGDialog.ShowDialog() == DialogResult.OK)
            {
                List<ParameterGroup> PGs = _AddPGDialog.GetSelectedPGs();
                _PGList.BeginUpdate();
                try
                {
                    foreach (ParameterGroup PG in PGs)
                    {
                        // Each chosen PG is wrapped and added to both the helper's list, which is
                        // saved, and the model, which is shown; adding to only one would let the
                        // tree and the saved config disagree.
                        ConfigParameterGroup Config = new ConfigParameterGroup(_bTxSignals, PG);
                        Config.HideTxProperties = !_bLocalDevice;
                        _PGHelper.PgList.Add(Config);
                        _model.AddConfigPGNode(Config);
                        
                    }
                }
                finally
                {
                    _PGList.EndUpdate();
                }
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Builds a new model from the helper's PG list every time, so the old nodes and any
        /// selection on them are dropped.
        /// </summary>
        private void ReloadPGList()
        {

            try
            {
                _PGList.BeginUpdate();
                _PGList.Clear();
                _model = new ConfigPGSelectModel(_PGList);
                for (int i = 0; i < _PGHelper.PgList.Count; i++)
                {
                    ConfigParameterGroup Config = _PGHelper.PgList[i];
                    // The receive page shows every PG. The transmit page hides P2P PGs unless the
                    // device is local, but hidden PGs stay in PgList and are still saved.
                    if ((!_bTxSignals) || (_bLocalDevice || Config.Type != ParameterGroup.PGType.P2P))//Show P2P messages for local device only
                    {
                        _model.AddConfigPGNode(Config);
                        Config.HideTxProperties = !_bLocalDevice;
                    }
                }
                _PGList.Model = _model;
                // The handler is attached after the nodes are added, so filling the new model does
                // not mark a change. Because each model is new, it gets the handler only once.
                _model.Changed += new TreeTableModelEventHandler(_model_Changed);
                _PGList.Refresh();
                // The grid could still show an item from the discarded model, so it is cleared.
                _propertyGrid.SelectedObject = null;
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }

        private void _model_Changed(object sender, TreeTableModelEventArgs e)
        {
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Appends signals from the database dialog to the single selected PG. UpdateButtons
        /// enables this button only when exactly one top-level node is selected.
        /// </summary>
        private void _btAddSignal_Click(object sender, EventArgs e)
        {
            string sDatabasePath = string.Empty;
            IDeviceObject localDevice = J1939Helper.GetJ1939ManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));

            if (localDevice != null)
            {
                sDatabasePath = J1939Helper.GetCurrentDatabasePath(localDevice);
            }

            if (_AddSignalDialog == null)
            {
                _AddSignalDialog = new AddSignalDialog(sDatabasePath);
            }
            else if (!_AddSignalDialog.sDatabasePath.Equals(sDatabasePath))
            {
                _AddSignalDialog.Dispose();
                _AddSignalDialog = new AddSignalDialog(sDatabasePath);
            }


            if (_AddSignalDialog.ShowDialog() == DialogResult.OK)
            {
                List<ConfigSignal> selectedSignals = _AddSignalDialog.GetSelectedSignals();

                // Only the first selected node is used, and it is expected to be a PG node.
                ConfigPGNode editNode = _PGList.GetModelNode(_PGList.SelectedNodes[0]) as ConfigPGNode;
                ConfigParameterGroup editPG = editNode.ItemData;

                foreach (ConfigSignal sig in selectedSignals)
                {
                    sig.Link = new Signal.PGLink();
                    sig.Link.uiPGN = editPG.uiPGN; //set the P-G-N for the selected signal
                    // Each new signal is placed right after the last entry in SignalList. If the
                    // last signal is at 8 with size 16, the new one starts at 24; an empty PG
                    // starts at 0. Signals added in one batch chain on each other, so two 8-bit
                    // signals added to an empty PG get 0 and 8. The ushort cast wraps sums above
                    // 65535.
                    if (editPG.SignalList.Count > 0)
                    {
                        ConfigSignal lastSig = editPG.SignalList[editPG.SignalList.Count - 1];
                        sig.Link.usBitPos = (ushort)(lastSig.Link.usBitPos + lastSig.usBitSize);
                    }
                    else
                        sig.Link.usBitPos = 0;

                    editPG.SignalList.Add(sig);
                    // The child nodes are rebuilt before Inserted is raised, so GetChild returns
                    // the new signal's node at its list index.
                    editNode.UpdateChildNodes();
                    _model.RaiseInserted(new TreeTableModelEventArgs(editNode, editPG.SignalList.IndexOf(sig), editNode.GetChild(editPG.SignalList.IndexOf(sig))));
                }
                _PGList.Refresh();
                SetProjectChange(sender, e);
            }
        
        }

        private void _PGListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
        }

        /// <summary>
        /// Removes each selected PG from both the helper list and the model, or removes each
        /// selected signal from its PG's SignalList. DeleteSelectedItems calls this with null
        /// arguments.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            if (_PGList.SelectedNodes.Count > 0)
            {
                _PGList.BeginUpdate();
                try
                {
                    foreach (TreeTableViewNode node in _PGList.SelectedNodes)
                    {
                        ITreeTableNode delete = _PGList.GetModelNode(node);
                        if (delete is ConfigPGNode)
                        {
                            ConfigPGNode pgDelete = delete as ConfigPGNode;
                            _PGHelper.PgList.Remove(pgDelete.ItemData);
                            _model.RemoveConfigPGNode(pgDelete);
                        }
                        else if (delete is ConfigSignalNode)
                        {
                            ConfigSignalNode sigDelete = delete as ConfigSignalNode;
                            ConfigPGNode pgNode = sigDelete.Parent as ConfigPGNode;
                            // The index must be read before the signal is removed, because
                            // afterwards the node is no longer found under its parent.
                            int iIndex = pgNode.GetIndex(sigDelete);

                            pgNode.ItemData.SignalList.Remove(sigDelete.ItemData);
                            pgNode.UpdateChildNodes();
                            _model.RaiseRemoved(new TreeTableModelEventArgs(pgNode, iIndex, sigDelete));
                        }
                    }
                    _PGList.Refresh();
                    UpdateButtons();
                }
                finally
                {
                    _PGList.EndUpdate();
                }
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Does nothing while online. Offline, Delete is enabled for any selection and Add Signal
        /// only for exactly one top-level node.
        /// </summary>
        private void UpdateButtons()
        {
            if (!_bIsOnline)
            {
                if (_PGList.SelectedNodes.Count > 0)
                {
                    //enable/disable add Signal button according to PG type    
                    if (_PGList.SelectedNodes.Count == 1 &&
                        _PGList.SelectedNodes[0].Parent == null)
                        _btAddSignal.Enabled = true;
                    else
                        _btAddSignal.Enabled = false;

                    _btDelete.Enabled = true;
                }
                else
                {
                    _btDelete.Enabled = false;
                    _btAddSignal.Enabled = false;
                }
            }
        }




        /// <summary>
        /// One node shows its own properties. A multi-selection made only of signals, which may
        /// come from different PGs, shows a combined SignalMultiSelectGroup. A selection that
        /// includes any PG, or an empty one, clears the grid.
        /// </summary>
        private void _PGList_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();

            if (_PGList.SelectedNodes.Count == 1)
            {
                SetPropertyGrid(_PGList.SelectedNodes[0]);
                return;
            }
            else if (_PGList.SelectedNodes.Count > 1)
            {
                List<ConfigSignal> multiSelection = new List<ConfigSignal>();
                foreach (TreeTableViewNode node in _PGList.SelectedNodes)
                {
                    if (node.Parent == null) // if only Signals are selected no PG-Node is included in the selection list
                    {
                        multiSelection = null;
                        break;
                    }
                    ConfigSignalNode signal = _PGList.GetModelNode(node) as ConfigSignalNode;
                    multiSelection.Add(signal.ItemData);
                }
                if (multiSelection != null)
                {
                    SignalMultiSelectGroup group = new SignalMultiSelectGroup(multiSelection);

                    _propertyGrid.SelectedObject = group.PropertyList;
                }
                else
                    _propertyGrid.SelectedObject = null;
            }
            else
            {
                _propertyGrid.SelectedObject = null;
               
            }
            return;
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // The help topic depends on whether this is the transmit or the receive page.
            if (_bTxSignals)
            {
                return @"core_CANbus_Configuration_Editor.chm::/J1939_ECU_txsignals.htm";
            }
            else
            {
                return @"core_CANbus_Configuration_Editor.chm::/J1939_ECU_rxsignals.htm";
            }
        }

       #endregion

        #region IVisibleEditor Members

        public bool IsHidden
        {
            get
            {
                return !_bIsVisible;
            }
            set
            {
                // Both branches end with _bIsVisible equal to !value, so the getter returns the
                // last value assigned. It starts out true because _bIsVisible starts false.
                if (!value && !_bIsVisible)
                    _bIsVisible = true;
                else
                    _bIsVisible = !value;
            }
        }

        #endregion

        #region ICommands Members

        public bool CanDelete
        {
            get
            {
                // Delete is offered only when the tree has focus, a node is focused, and
                // UpdateButtons has enabled the Delete button.
                return _PGList.ContainsFocus &&
                        _PGList.FocusedNode != null &&
                        _btDelete.Enabled;
            }
        }

        public bool CanSelectAll
        {
            get { return _PGList.ContainsFocus; }
        }

        /// <summary>
        /// Marks every node in the tree's Nodes collection as selected. Any exception is swallowed,
        /// and EndUpdate still runs in the finally block.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _PGList.BeginUpdate();
                foreach (TreeTableViewNode node in _PGList.Nodes)
                {
                    node.Selected = true;
                }
            }
            catch
            { 
            
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }
        public void DeleteSelectedItems()
        {
            // Uses the same path as the Delete button; the null sender and arguments are never
            // read there.
            _btDelete_Click(null, null);
        }          

        #endregion
    }
}
