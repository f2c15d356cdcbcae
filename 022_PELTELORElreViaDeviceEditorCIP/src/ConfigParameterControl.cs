/*
 * Shows the configuration parameters of a CIP target in a tree-table, built either from a list of
 * EtherNet/IP connections or from a single configuration assembly. Each Reload overload builds a
 * fresh ConfigParameterUsrPrmTreeModel, fills its DataImage and DefDataImage maps with current and
 * default configuration bytes, and swaps it into the tree. Editor must be set first; without it
 * Reload only clears its old source field. Accepted edits and a defaults restore set the Change
 * flag and ask the editor frame to create its associated device object if needed. The
 * symbolic-values checkbox switches how the existing model renders values without rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public partial class ConfigParameterControl : UserControl
    {
        #region private Members
        /// <summary>
        /// Must be assigned before Reload; the constructor builds its first model while this is
        /// still null.
        /// </summary>
        private CIPTargetEditorBase _editor = null;
        /// <summary>
        /// Set by accepted edits and by restoring defaults; nothing in this class clears it except
        /// the Change setter.
        /// </summary>
        private bool _bChange = false;
        /// <summary>
        /// Each Reload overload nulls the other source field, so at most one of these two holds the
        /// current source.
        /// </summary>
        private List<EthernetIPConnection> _connections = null;
        private CIPAssembly _cfgAssembly = null;
        #endregion

        #region Properties
        /// <summary>
        /// CIPTargetEditor of Control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal CIPTargetEditorBase Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// Treetable View getter
        /// </summary>
        [Browsable(true)]
        public TreeTableView ParameterTreeTableView
        {
            get { return this._userParameterTree; }            
        }


        #endregion

        public ConfigParameterControl()
        {
            InitializeComponent();

            // Empty model so the tree has a Model, and the checkbox and button handlers have one
            // to cast, before any Reload.
            _userParameterTree.Model = new ConfigParameterUsrPrmTreeModel(_editor, new List<EthernetIPConnection>(), _symbolicValues.Checked);
            this.AdjustColumnWidths(true);
        }

        internal void Reload(List<EthernetIPConnection> connections)
        {
            _cfgAssembly = null;
            if (_editor != null)
            {
                _connections = connections;
                _userParameterTree.BeginUpdate();
                ConfigParameterUsrPrmTreeModel model = new ConfigParameterUsrPrmTreeModel(_editor, _connections, _symbolicValues.Checked);
                // Only connections with a nonzero config size get images, keyed by their list
                // index; if connections 0 and 2 carry config data the keys are 0 and 2, so keys
                // can have gaps.
                for (int i = 0; i < _connections.Count; i++)
                {
                    if (_connections[i].uiConfigSize1 > 0 || _connections[i].uiConfigSize2 > 0)
                    {
                        model.UsrPrm.DataImage.Add(i, _connections[i].byConfigData);
                        model.UsrPrm.DefDataImage.Add(i, _connections[i].byDefData);
                    }
                }
                _userParameterTree.Model = model;

                //Disable Button 'Restore EDS Defaults' if no entries are in the list
                if (_userParameterTree.VisibleRowCount ==0)
                {
                    // No visible rows means nothing to edit, so both the symbolic toggle and the
                    // defaults button are disabled.
                    _symbolicValues.Enabled = false;
                    _btDefaults.Enabled = false;
                }
                else
                {
                    _symbolicValues.Enabled = true;
                    _btDefaults.Enabled = true;
                }


                // The returned connector is not used here.
                _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);

                this.AdjustColumnWidths(true);

                // Expansion happens inside BeginUpdate/EndUpdate so the tree repaints once for the
                // new model.
                _userParameterTree.ExpandAll();
                _userParameterTree.EndUpdate();
            }
        }


        internal void Reload(CIPAssembly ConfigAssembly)
        {
            _connections = null;
            if (_editor != null)
            {
                _cfgAssembly = ConfigAssembly;
                _userParameterTree.BeginUpdate();
                ConfigParameterUsrPrmTreeModel model = new ConfigParameterUsrPrmTreeModel(_editor, _cfgAssembly, _symbolicValues.Checked);
                // For DeviceNet the one config image lives on the device, not the assembly, and is
                // stored under key 0 only when the assembly has a size and a non-empty link path;
                // otherwise the model gets no images.
                if (_editor.device.DeviceType == CIPDeviceType.DEVICENET &&
                   _cfgAssembly.uiSize > 0 && _cfgAssembly.LinkPath != null && _cfgAssembly.LinkPath.Length > 0)
                {
                    // The cast relies on the DeviceType check just above.
                    DeviceNetDevice device = (DeviceNetDevice)_editor.device;

                    model.UsrPrm.DataImage.Add(0, device.byConfigData);
                    model.UsrPrm.DefDataImage.Add(0, device.byDefData);

                }
                _userParameterTree.Model = model;

                //Disable Button 'Restore EDS Defaults' if no entries are in the list
                if (_userParameterTree.VisibleRowCount == 0)
                {
                    _symbolicValues.Enabled = false;
                    _btDefaults.Enabled = false;
                }
                else
                {
                    _symbolicValues.Enabled = true;
                    _btDefaults.Enabled = true;
                }


                _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);

                this.AdjustColumnWidths(true);

                _userParameterTree.ExpandAll();
                _userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// True if changes were made
        /// </summary>
        public bool Change
        {
            get { return this._bChange; }
            set { this._bChange = value; }
        }

        /// <summary>
        /// End Edit
        /// </summary>
        /// <param name="p"></param>
        internal void EndEdit(bool p)
        {
        }

        /// <summary>
        /// Adjusts the col widths
        /// </summary>
        public void AdjustColumnWidths(bool bAll)
        {
            // Sizes each column in turn through the tree's own AdjustColumnWidth, passing true for
            // every column.
            for (int i = 0; i < this._userParameterTree.Columns.Count; ++i)
                this._userParameterTree.AdjustColumnWidth(i, true);
        }


        private void _symbolicValues_CheckedChanged(object sender, EventArgs e)
        {
            if (_bChange)
            {
                EndEdit(true);
            }

            _userParameterTree.BeginUpdate();
            try
            {
                // Keeps the current model and only flips its Symbolic flag; Invalidate makes the
                // tree re-read values in the new form, then all nodes are expanded again.
                ConfigParameterUsrPrmTreeModel Model = (ConfigParameterUsrPrmTreeModel)_userParameterTree.Model;
                Model.Symbolic = _symbolicValues.Checked;
                Model.Invalidate();
                _userParameterTree.ExpandAll();
            }
            finally
            {
                _userParameterTree.EndUpdate();
            }
        }

        private void _btDefaults_Click(object sender, EventArgs e)
        {
            // The flag is set before the copy, so a restore counts as a change even if the values
            // already matched the defaults.
            _bChange = true;
            EndEdit(true);

            // IMPORTANT! Force creation (if necessary) of associated DeviceObject
            _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);

            _userParameterTree.BeginUpdate();
            try
            {
                ConfigParameterUsrPrmTreeModel Model = (ConfigParameterUsrPrmTreeModel)_userParameterTree.Model;
                // Overwrites each current image in place with its defaults; both maps are filled
                // together in Reload, so every DataImage key has a DefDataImage entry, and CopyTo
                // throws if the default array is longer than the data array.
                foreach (int i in Model.UsrPrm.DataImage.Keys)
                {
                    Model.UsrPrm.DefDataImage[i].CopyTo(Model.UsrPrm.DataImage[i], 0);
                }
                Model.Invalidate();
                // Symbolic is re-applied from the checkbox after Invalidate.
                Model.Symbolic = _symbolicValues.Checked;
                _userParameterTree.ExpandAll();
            }
            finally
            {
                _userParameterTree.EndUpdate();
            }
        }

        private void _userParameterTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {            
            // Any accepted cell edit marks the control as changed.
            _bChange = true;
            
            // IMPORTANT! Force creation (if necessary) of associated DeviceObject
            _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
        }

        private void _userParameterTree_Leave(object sender, EventArgs e)
        {
            // When the tree loses focus while nodes are selected, Focus(0) is called on the first
            // root node; a non-empty selection implies Nodes has an element.
            if (_userParameterTree.SelectedNodes != null && (_userParameterTree.SelectedNodes).Count > 0)
                _userParameterTree.Nodes[0].Focus(0);
        }
    }
}
