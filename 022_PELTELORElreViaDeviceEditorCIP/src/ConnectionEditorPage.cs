/*
 * Shows a device's CIP connections (EtherNet/IP or DeviceNet) in a tree, lets the user add, edit
 * and delete them through dialog forms, and writes them back to the connector configuration on
 * Save. Reload reads the connection list from the connector through the device object and calls
 * Refill, which rebuilds the tree model and the configuration-parameter control from that list.
 * The button and key handlers change the list, call Refill again, restore which top-level nodes
 * were expanded, and mark the page changed. Save writes the list only when committing and when
 * this page or the configuration control has changes. Editor, ConnectorEditorFrame and ConnectorId
 * must be set before Reload is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/_enic_dlg_target_connections.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/ethernetip_target_connections.htm")]
    public partial class ConnectionEditorPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {
        #region Fields

        /// <summary>
        /// Frame that supplies the connector and the associated device object; its ParameterChanged
        /// event is subscribed when a non-null frame is assigned.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        /// <summary>
        /// Supplies the device whose DeviceType picks the EtherNet/IP or DeviceNet branch in nearly
        /// every method, so it must be set before Reload, Refill or UpdateButtons run.
        /// </summary>
        private CIPTargetEditorBase _editor;
        /// <summary>
        /// Holds EthernetIPConnection or DeviceNetConnection objects, matching the device type; the
        /// add and edit handlers treat an index in this list as the index of the matching top-level
        /// tree node after Refill.
        /// </summary>
        private ArrayList _connections = new ArrayList();
        /// <summary>
        /// Set by the frame's ParameterChanged event and consumed by the IsHidden setter, which
        /// reloads the page when it next becomes visible.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True while Reload runs, so SetProjectChange does not mark the page changed or start a
        /// nested Reload.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Starts true, so the first KeyUp is ignored; after that it is true only between an
        /// accepted in-place edit and the next KeyUp or selection change.
        /// </summary>
        private bool _bEditAccepted = true;
        /// <summary>
        /// Together with the configuration control's Change flag, decides whether Save writes
        /// anything.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Set by add, edit and delete; for EtherNet/IP, Save rebuilds the connection mapping only
        /// while this is true.
        /// </summary>
        private bool _bCreateMapping;
        private AbstractTreeTableModel _model;
        private bool _isOnline;
        /// <summary>
        /// One entry per top-level tree node, in order, recording whether it was expanded before
        /// the tree was rebuilt.
        /// </summary>
        private List<Boolean> _PreviousConnectionExpandList = new List<bool>();

        #endregion

        #region constructor

        public ConnectionEditorPage()
        {
            // Creates the split container, the connection tree, the three buttons and the
            // configuration-parameter control and wires their events.
            InitializeComponent();
        }

        #endregion

        #region IEditorPage Member

        /// <summary>
        /// Returns the page itself as the control the editor frame hosts.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        public Icon Icon
        {
            get
            {
                // The page has no icon of its own.
                return null;
            }
        }

        public string PageName
        {
            get { return Strings.ConnectionPageName; }
        }

        /// <summary>
        /// Assigned from outside; Refill also passes it on to the configuration-parameter control.
        /// </summary>
        public CIPTargetEditorBase Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
            }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            // A non-null frame is stored and its ParameterChanged event is subscribed; null only
            // unsubscribes from the stored frame when one exists.
            set
            {
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                }
                else if (value != null)
                {
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                }
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        /// <summary>
        /// Only for DeviceNet devices, constructs a CheckDeviceNetSettings instance; other device
        /// types do nothing here.
        /// </summary>
        private void CheckSettings()
        {
            if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
            {
                new CheckDeviceNetSettings();
            }
        }

        /// <summary>
        /// Re-reads the connections from the connector and rebuilds the view, keeping which
        /// top-level nodes were expanded when the node count is unchanged. Example: three nodes
        /// before and three after have their states restored one by one; three before and four
        /// after means every node is expanded instead.
        /// </summary>
        public void Reload()
        {
            _bReloadActive = true;
            // Asks the frame for the connector with false; the read methods below receive whatever
            // comes back.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

            // Captures expand state before Refill replaces the tree model and its nodes.
            _PreviousConnectionExpandList.Clear();
            foreach (TreeTableViewNode node in _ConnectionTree.Nodes)
            {
                _PreviousConnectionExpandList.Add(node.Expanded);
            }

            if (this._editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
            {
                _connections = ((EthernetIPDevice)this._editor.device).ReadAllConnectionsFromConfig(connector);
            }

            else if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
            {
                // DeviceNet also reads the configuration data, which Refill then shows from the
                // EDS configuration assembly.
                _connections = ((DeviceNetDevice)this._editor.device).ReadAllConnectionsFromConfig(connector);
                ((DeviceNetDevice)this._editor.device).ReadConfigurationDataFromConfig(connector);
            }
            Refill();
            // States are restored by position, which is only meaningful when the refilled tree has
            // the same number of top-level nodes.
            if (_PreviousConnectionExpandList.Count == _ConnectionTree.Nodes.Count)
            {
                int i = 0;
                foreach (bool nodeExpanded in _PreviousConnectionExpandList)
                {
                    if (_ConnectionTree.Nodes[i] != null)
                    {
                        if (nodeExpanded)
                        {
                            _ConnectionTree.Nodes[i].Expand();
                        }
                        else
                        {
                            _ConnectionTree.Nodes[i].Collapse();
                        }
                    }
                    i += 1;
                }
            }
            else
            {
                    _ConnectionTree.ExpandAll();
            }

            // Selecting the top node updates the buttons through SelectionChanged; any exception
            // from the selection is swallowed.
            if (_ConnectionTree.TopNode != null)
            {
                try
                {
                    _ConnectionTree.TopNode.Selected = true;
                }
                catch
                {
                    //Problems ignored
                }
            }
            // Called explicitly so the buttons are right even when no node was selected.
            UpdateButtons();
            _bReloadActive = false;
        }

        /// <summary>
        /// Builds a fresh tree model from _connections each time, so every add, edit and delete
        /// simply calls this after changing the list. For EtherNet/IP the connection list is also
        /// passed to the configuration control; for DeviceNet the control is loaded from the EDS
        /// configuration assembly, and left as it is when the EDS file has none.
        /// </summary>
        void Refill()
        {
            _usrCtrlConfiguration.Editor = _editor;
            if (_editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
            {
                // A new model replaces the old one, so nodes and their expand state are lost;
                // callers restore expansion afterwards from _PreviousConnectionExpandList.
                _model = new EthernetIPConnectionSelectModel(_ConnectionTree, true, true);
                ((EthernetIPConnectionSelectModel)_model).ShowConnectionNumber = true;
                _ConnectionTree.Model = _model;
                foreach (EthernetIPConnection conn in _connections)
                {
                    ((EthernetIPConnectionSelectModel)_model).AddConnection(conn);
                }
                // Copies the untyped ArrayList into a typed list for the configuration control;
                // the cast throws if the list holds another connection type.
                List<EthernetIPConnection> EIPconnections = new List<EthernetIPConnection>();
                foreach (EthernetIPConnection conn in _connections)
                {
                    EIPconnections.Add(conn);
                }
                _usrCtrlConfiguration.Reload(EIPconnections);
            }
            else if (_editor.device.DeviceType == CIPDeviceType.DEVICENET)
            {
                _model = new DeviceNetConnectionSelectModel(_ConnectionTree);
                ((DeviceNetConnectionSelectModel)_model).ShowConnectionNumber = true;
                _ConnectionTree.Model = _model;
                foreach (DeviceNetConnection conn in _connections)
                {
                    ((DeviceNetConnectionSelectModel)_model).AddConnection(conn);
                }
                {
                    CIPAssembly configAsm = _editor.device.EDSFile.GetConfigAssembly();
                    if (configAsm != null)
                    {
                        _usrCtrlConfiguration.Reload(configAsm);
                    }
                }
            }
        }

        /// <summary>
        /// Writes only when committing and when either this page or the configuration control has
        /// changes. Both change flags are cleared before the connector is fetched, so a null
        /// connector returns with the flags already cleared.
        /// </summary>
        public void Save(bool bCommit)
        {
            if ((bCommit) && ((_bChanged) || (_usrCtrlConfiguration.Change)))
            {
                _bChanged = false;
                _usrCtrlConfiguration.Change = false;
                // Asks the frame for the connector with true, unlike Reload, which passes false.
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector == null)
                {
                    return;
                }

                if (this._editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
                {
                    EthernetIPDevice editor = (EthernetIPDevice)this._editor.device;
                    editor.SaveAllConnectionsToConfig(connector, _connections);
                    // For EtherNet/IP the mapping is rebuilt only after the connection list itself
                    // was changed by add, edit, delete or an in-place edit.
                    if (_bCreateMapping)
                    {
                        editor.CreateConnectionMapping(connector, _connections);
                        _bCreateMapping = false;
                    }
                }

                else if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
                {
                    DeviceNetDevice editor = (DeviceNetDevice)this._editor.device;
                    editor.SaveAllConnectionsToConfig(connector, _connections);
                    editor.SaveConfigData(connector);
                    // For DeviceNet the mapping is rebuilt on every save that writes, whatever
                    // _bCreateMapping holds.
                    editor.CreateConnectionMapping(connector, _connections);
                }
            }
        }

        /// <summary>
        /// Used as the common change marker after add, edit, delete and in-place edits. Outside
        /// Reload it either reloads when the frame gives no connector for true, or sets _bChanged
        /// so the next committing Save writes.
        /// </summary>
        void SetProjectChange(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                if (ConnectorEditorFrame.GetConnector(ConnectorId, true) == null)
                {
                    Reload();
                    return;
                }
                _bChanged = true;
            }
        }

        /// <summary>
        /// Returns the model node behind the first selected view node, or null when nothing is
        /// selected; the designer sets MultiSelect to false, so at most one node is selected.
        /// </summary>
        ITreeTableNode GetSelectedNode()
        {
            if (_ConnectionTree.SelectedNodes.Count == 0)
            {
                return null;
            }
            TreeTableViewNode node = _ConnectionTree.SelectedNodes[0];
            return _ConnectionTree.GetModelNode(node);
        }

        /// <summary>
        /// Does nothing while online, so the buttons keep their last state. Otherwise Edit follows
        /// the selection, Delete is enabled only for a selected top-level connection node, and Add
        /// depends on the device type and the connection limits below.
        /// </summary>
        void UpdateButtons()
        {
            if (!_isOnline)
            {
                if (_ConnectionTree.SelectedNodes.Count > 0)
                {
                    _btEdit.Enabled = true;
                    // Child nodes (which appear in expanded node connection tree)
                    // should not be able to be deleted.
                    bool isChildNode = (GetSelectedNode().Parent != null);
                    _btDelete.Enabled = (isChildNode == false);
                }
                else
                {
                    _btEdit.Enabled = false;
                    _btDelete.Enabled = false;
                }
                if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
                {
                    List<DeviceNetConnection> connections = new List<DeviceNetConnection>();
                    foreach (DeviceNetConnection conn in _connections)
                    {
                        connections.Add(conn);
                    }
                    // For DeviceNet, Add is enabled only when the connection form reports at least
                    // one more connection that can still be created for the current list.
                    if (DeviceNetConnectionForm.GetNumberOfAvailableConnections(_editor, connections) > 0)
                    {
                        _btAdd.Enabled = true;
                    }
                    else
                    {
                        _btAdd.Enabled = false;
                    }
                }
                else
                {
                    _btAdd.Enabled = true;
                }

                // Generic devices get an extra cap on top-level nodes, applied only when the tree
                // has at least one node and overriding the result above.
                if (_ConnectionTree.Nodes.Count > 0 && _editor.device.IsGenericDevice)
                {
                    if (this._editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
                    {
                        // Example: with _uiMaxConnection at 2 and two connection nodes, Add is
                        // disabled; with one node it is enabled.
                        if (_ConnectionTree.Nodes.Count >= _editor.DeviceOptions._uiMaxConnection)
                        {
                            _btAdd.Enabled = false;
                        }
                        else
                            _btAdd.Enabled = true;
                    }

                    else if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
                    {
                        // Generic DeviceNet devices allow at most four connections: with four or
                        // more top-level nodes Add is disabled, with three it is enabled.
                        if (_ConnectionTree.Nodes.Count >= 4)
                        {
                            _btAdd.Enabled = false;
                        }
                        else
                            _btAdd.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reports success only for the single position value below; the length is not used and
        /// nothing is selected.
        /// </summary>
        public bool TrySelect(long nPosition, int nLength)
        {
            bool bResult = false;

            if (nPosition == 922746880L)
            {
                bResult = true;
            }

            return bResult;
        }

        #endregion

        /// <summary>
        /// Only flags a reload; the reload runs when the IsHidden setter next makes the page
        /// visible.
        /// </summary>
        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        #region Button click advanced EDS

        /// <summary>
        /// Opens the add dialog for the device type and, on OK with a connection, appends it to
        /// _connections, refills the tree, selects and expands the new node, then restores the
        /// earlier nodes' expand states. The new node is last, past the end of the saved state
        /// list, so it stays expanded.
        /// </summary>
        private void _btAdd_Click(object sender, EventArgs e)
        {
            object connection = null;
            long BusCycleTime = 0;

            // Saved before the dialog; the new node is appended at the end, so these states still
            // line up with the first nodes after Refill.
            _PreviousConnectionExpandList.Clear();
            foreach (TreeTableViewNode node in _ConnectionTree.Nodes)
            {
                _PreviousConnectionExpandList.Add(node.Expanded);
            }
            if (this._editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
            {
                EthernetIPConnectionForm connectionForm = new EthernetIPConnectionForm();

                List<EthernetIPConnection> EIPconnections = new List<EthernetIPConnection>();
                foreach (EthernetIPConnection conn in _connections)
                {
                    EIPconnections.Add(conn);
                }
                
                // Null as the first argument opens the form for a new connection; the existing
                // connections are passed alongside it.
                connectionForm.SetForm(null, _editor, EIPconnections);
                
                if (connectionForm.ShowDialog() == DialogResult.OK)
                {
                    connection = connectionForm.GetForm();

                    if (connection != null)
                    {
                        IDeviceObject deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                        // When the device object has both config-version parameters and the
                        // current version is below the required one, the current version is raised
                        // to the required one.
                        if (deviceObject != null && ENIPConfigVersionManager.HasRequiredConfigVersionParam(deviceObject)
                                                 && ENIPConfigVersionManager.HasConfigVersionParam(deviceObject)
                                                 && ENIPConfigVersionManager.GetConfigVersion(deviceObject) < ENIPConfigVersionManager.GetRequiredConfigVersion(deviceObject))
                        {
                            ENIPConfigVersionManager.SetVersion(deviceObject, ENIPConfigVersionManager.GetRequiredConfigVersion(deviceObject));
                        }
                    }
                }
            }
            else if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
            {                
                DeviceNetConnectionForm connectionForm = new DeviceNetConnectionForm();

                List<DeviceNetConnection> DNconnections = new List<DeviceNetConnection>();
                foreach (DeviceNetConnection conn in _connections)
                {
                    DNconnections.Add(conn);
                }
                // The bus task cycle time is read only when the device object is an
                // IDeviceObject2; otherwise 0 is passed to the form.
                if (ConnectorEditorFrame.GetAssociatedDeviceObject(false) is IDeviceObject2)
                {
                    BusCycleTime = CIPHelper.GetBusTaskCycleTime((IDeviceObject2)ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                }

                connectionForm.SetForm(null, _editor, DNconnections, BusCycleTime);

                if (connectionForm.ShowDialog() == DialogResult.OK)
                {
                    connection = connectionForm.GetForm();
                }
            }

            if (connection != null)
            {
                // Marks the EtherNet/IP mapping for rebuilding on the next save.
                _bCreateMapping = true;

                _connections.Add(connection);
                // The new connection is last in the list, so this is the index of its node after
                // Refill.
                int index = _connections.IndexOf(connection);
                Refill();
                try
                {
                    _ConnectionTree.Nodes[index].Selected = true;
                    _ConnectionTree.Nodes[index].Expand();
                }
                catch
                {
                    //Problems ignored
                }
                
                int i = 0;
                foreach (bool nodeExpanded in _PreviousConnectionExpandList)
                {
                    if (_ConnectionTree.Nodes[i] != null)
                    {
                        if (nodeExpanded)
                        {
                            _ConnectionTree.Nodes[i].Expand();
                        }
                        else
                        {
                            _ConnectionTree.Nodes[i].CollapseAll();
                        }
                    }
                    i += 1;
                }
                // Collapses the configuration-parameter tree that Refill reloaded.
                _usrCtrlConfiguration.ParameterTreeTableView.CollapseAll();
                UpdateButtons();
                // Marks the page changed, or reloads it when the frame gives no connector.
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// After a Yes on the prompt, removes the selected connection from _connections, refills
        /// the tree and re-expands the remaining nodes that were expanded. Only top-level nodes can
        /// be deleted through the button, but the Delete key calls this directly for any selected
        /// node.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            ITreeTableNode node = GetSelectedNode();
            if (node != null &&
                APEnvironment.Engine.MessageService.Prompt(Strings.DeleteConnection, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
            {
                // save the previous expand state of all connections nodes.
                _PreviousConnectionExpandList.Clear();
                // The deleted node is left out so the saved states line up with the refilled tree:
                // nodes A, B, C with states expanded, collapsed, expanded and B deleted give
                // expanded, expanded for A and C.
                foreach (TreeTableViewNode connNode in _ConnectionTree.Nodes)
                {
                    if (_ConnectionTree.GetModelNode(connNode) != node)
                    {
                        _PreviousConnectionExpandList.Add(connNode.Expanded);
                    }
                }
                if (this._editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
                {
                    // Removes by the node's item data, so the list entry that produced the node is
                    // removed.
                    _connections.Remove((object)((EthernetIPConnectionSelectNode)node).ItemData);
                }

                else if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
                {
                    _connections.Remove(((DeviceNetConnectionSelectNode)node).ItemData);
                }

                Refill();
                // restore node expanded state.
                int i = 0;
                // Only re-expands; nodes saved as collapsed keep whatever state Refill gave them.
                foreach (bool nodeExpanded in _PreviousConnectionExpandList)
                {
                    if (_ConnectionTree.Nodes[i] != null)
                    {
                        if (nodeExpanded)
                        {
                            _ConnectionTree.Nodes[i].Expand();
                        }
                    }
                    i += 1;
                }
                _usrCtrlConfiguration.ParameterTreeTableView.CollapseAll();
                // The EtherNet/IP mapping must be rebuilt once the list has lost a connection.
                _bCreateMapping = true;
                UpdateButtons();
                SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Opens the edit dialog for the selected connection, or for the parent connection when a
        /// child row is selected. On OK with a result, the old entry in _connections is replaced in
        /// place, the tree is refilled, the edited node is reselected and the saved expand states
        /// are reapplied.
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            ITreeTableNode node = GetSelectedNode();
            object connection = null;
            long BusCycleTime = 0;

            // save the previous expand state of all connections nodes.
            _PreviousConnectionExpandList.Clear();
            // Saved before the null check, so the list is refreshed even when nothing is selected.
            foreach (TreeTableViewNode connNode in _ConnectionTree.Nodes)
            {
                _PreviousConnectionExpandList.Add(connNode.Expanded);
            }
            if (node == null)
            {
                return;
            }
            // Editing is only allowed for connection nodes, not for child nodes.
            int index;
            if (node.Parent == null)
            {
                // connection node is selected
                index = _ConnectionTree.SelectedNodes[0].Index;
            }
            else
            {
                // child node is selected; let's take the connection node (= the parent of child node).
                node = node.Parent;
                // Finds the parent connection's view node so the same top-level index can be
                // reselected after Refill.
                index = _ConnectionTree.Nodes.IndexOf(_ConnectionTree.GetViewNode(node));
            }

            if (node != null)
            {
                int connIndex = -1;

                if (this._editor.device.DeviceType == CIPDeviceType.ETHERNETIP)
                {
                    EthernetIPConnectionForm connectionForm = new EthernetIPConnectionForm();

                    List<EthernetIPConnection> EIPconnections = new List<EthernetIPConnection>();
                    foreach (EthernetIPConnection conn in _connections)
                    {
                        EIPconnections.Add(conn);
                    }

                    // Passes the online state so the EtherNet/IP form can behave accordingly.
                    connectionForm.IsOnline = _isOnline;
                    connectionForm.SetForm(((EthernetIPConnectionSelectNode)node).ItemData, _editor, EIPconnections);
                    if (connectionForm.ShowDialog() == DialogResult.OK)
                    {
                        connection = connectionForm.GetForm();

                        if (connection != null)
                        {
                            // Looks up the original object; the returned connection replaces it at
                            // the same position, so node order stays unchanged.
                            connIndex = _connections.IndexOf(((EthernetIPConnectionSelectNode)node).ItemData);
                            if (connIndex >= 0)
                            {
                                _connections[connIndex] = connection;
                                IDeviceObject deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                                if (deviceObject != null && ENIPConfigVersionManager.HasRequiredConfigVersionParam(deviceObject)
                                    && ENIPConfigVersionManager.HasConfigVersionParam(deviceObject)
                                    && ENIPConfigVersionManager.GetConfigVersion(deviceObject) < ENIPConfigVersionManager.GetRequiredConfigVersion(deviceObject))
                                {
                                    ENIPConfigVersionManager.SetVersion(deviceObject, ENIPConfigVersionManager.GetRequiredConfigVersion(deviceObject));
                                }
                            }
                        }
                    }
                }
                else if (this._editor.device.DeviceType == CIPDeviceType.DEVICENET)
                {
                    DeviceNetConnectionForm connectionForm = new DeviceNetConnectionForm();

                    List<DeviceNetConnection> DNconnections = new List<DeviceNetConnection>();
                    foreach (DeviceNetConnection conn in _connections)
                    {
                        DNconnections.Add(conn);
                    }
                    if (ConnectorEditorFrame.GetAssociatedDeviceObject(false) is IDeviceObject2)
                    {
                        BusCycleTime = CIPHelper.GetBusTaskCycleTime((IDeviceObject2)ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                    }

                    // Same as the EtherNet/IP branch, plus the bus task cycle time, which stays 0
                    // unless the device object is an IDeviceObject2.
                    connectionForm.SetForm((DeviceNetConnection)((DeviceNetConnectionSelectNode)node).ItemData, _editor, DNconnections, BusCycleTime);
                    if (connectionForm.ShowDialog() == DialogResult.OK)
                    {
                        connection = connectionForm.GetForm();

                        if (connection != null)
                        {
                            connIndex = _connections.IndexOf(((DeviceNetConnectionSelectNode)node).ItemData);
                            if (connIndex >= 0)
                            {
                                _connections[connIndex] = connection;
                            }
                        }
                    }
                }
                if (connection != null)
                {
                    Refill();
                        // Select the edited node.
                    try
                    {
                        // connIndex stays -1 when the original object was not found in
                        // _connections, so the view index taken before the dialog is used instead.
                        if (connIndex == -1)
                        {
                            _ConnectionTree.Nodes[index].Selected = true;
                        }
                        else
                        {
                            _ConnectionTree.Nodes[connIndex].Selected = true;
                        }
                            
                    }
                    catch
                    {
                        //Problems ignored
                        
                    }
                    // restore node expanded state.
                    int i = 0;
                    foreach (bool nodeExpanded in _PreviousConnectionExpandList)
                    {
                        if (_ConnectionTree.Nodes[i] != null)
                        {
                            if (nodeExpanded)
                            {
                                _ConnectionTree.Nodes[i].Expand();
                            }
                        }
                        i += 1;
                    }
                    // Marks the EtherNet/IP mapping for rebuilding on the next save.
                    _bCreateMapping = true;
                    _usrCtrlConfiguration.ParameterTreeTableView.CollapseAll();
                    SetProjectChange(sender, e);
                }
                // Runs even when the dialog was cancelled, so the buttons match the current
                // selection.
                UpdateButtons();
            }
        }

        /// <summary>
        /// A double-click on a row opens the same edit flow as the Edit button, but only when a
        /// node is selected.
        /// </summary>
        private void _parametersTree_DoubleClick(object sender, EventArgs e)
        {
            if (GetSelectedNode() != null)
            {
                _btEdit_Click(sender, e);
            }
        }

        /// <summary>
        /// A selection change clears the in-place-edit flag, so the next Delete key press is
        /// handled again.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            _bEditAccepted = false;
        }

        /// <summary>
        /// The first KeyUp after an accepted in-place edit is ignored, so the key that finished the
        /// edit does not also delete the connection. Otherwise the Delete key runs the delete flow
        /// for the selected node.
        /// </summary>
        private void _parametersTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (_bEditAccepted)
            {
                _bEditAccepted = false;
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                _btDelete_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Enter opens the edit dialog and is marked handled so the tree does not process it as
        /// well.
        /// </summary>
        private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                _btEdit_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// An in-place edit marks the page changed and keeps a mapping rebuild still pending from an
        /// add, edit or delete, so a later Save runs CreateConnectionMapping for EtherNet/IP.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // Marks the page changed, or reloads it when the frame gives no connector for true.
            SetProjectChange(sender, e);
            _bEditAccepted = true;
        }


        /// <summary>
        /// When the tree loses focus with a selection, Focus(0) is called on the first top-level
        /// node.
        /// </summary>
        private void _parametersTree_Leave(object sender, EventArgs e)
        {
            if (_ConnectionTree.SelectedNodes != null && _ConnectionTree.SelectedNodes.Count > 0)
            _ConnectionTree.Nodes[0].Focus(0);
        }

        #endregion

        #region IEditorPageAppearance3 Member

        /// <summary>
        /// Starts hidden; the setter below is where deferred reloads run.
        /// </summary>
        private bool _bIsHidden = true;
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                // Becoming visible with a pending parameter change clears the flag first, then
                // reloads.
                if (!_bIsHidden && _bReload)
                {
                    _bReload = false;
                    Reload();
                }
            }
        }

        /// <summary>
        /// No controls are named for exclusion in online mode.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Write-only; read by UpdateButtons, which then leaves the buttons as they are, and by the
        /// EtherNet/IP edit form.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _isOnline = value;
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                // Reports no separate online mode for this page.
                return false;
            }
        }

        public string PageIdentifier
        {
            get
            {
                // Fixed identifier string for this page.
                return "ConnectionEditorPage";
            }
        }

        #endregion
    }
}
