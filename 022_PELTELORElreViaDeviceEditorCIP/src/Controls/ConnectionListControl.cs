/*
 * Shows a list of EtherNet/IP connections in a single-select tree table and reports which one is
 * selected. Reload, or the Connections setter, takes a list, builds a fresh model that shows
 * connection numbers, adds each item and selects the top node. A null list is ignored and the
 * previous list stays. The view's selection event is passed on as SelectionChanged, and
 * GetSelectedConnection reads the connection behind the first selected row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public partial class ConnectionListControl : UserControl
    {
        private AbstractTreeTableModel _connectionsModel = null;
        /// <summary>
        /// Starts as an empty list, so Connections never returns null.
        /// </summary>
        private ArrayList _connections = new ArrayList();
        private CIPTargetEditorBase _editor = null;

        public event ChangedEventHandler SelectionChanged;
        
        public ConnectionListControl()
        {
            InitializeComponent();
        }

        internal CIPTargetEditorBase Editor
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

        internal void Reload(ArrayList connections)
        {
            if (connections != null)
            {
                _connections = connections;
                Refill();
            }
        }

        private void Refill()
        {
            this._connectionsModel = new EthernetIPConnectionSelectModel(this._ttVConnections, false, false);
            ((EthernetIPConnectionSelectModel)this._connectionsModel).ShowConnectionNumber = true;
            this._ttVConnections.Model = this._connectionsModel;
            // The typed foreach casts each entry, so an item that is not an EthernetIPConnection
            // throws InvalidCastException here.
            foreach (EthernetIPConnection lCon in _connections)
            {
                ((EthernetIPConnectionSelectModel)this._connectionsModel).AddConnection(lCon);
            }

            // Guards the selection of the first row against a null top node.
            if (this._ttVConnections.TopNode != null)
            {
                this._ttVConnections.TopNode.Selected = true;
            }
        }

        /// <summary>
        /// Asks the model to raise its change notification for the node under the first selected
        /// row; does nothing when no row is selected.
        /// </summary>
        public void SelectedConnectionChanged()
        {
            if (_ttVConnections.SelectedNodes.Count > 0)
            {
                TreeTableViewNode selectedNode = this._ttVConnections.SelectedNodes[0];
                ITreeTableNode node = this._ttVConnections.GetModelNode(selectedNode);
                ((EthernetIPConnectionSelectModel)this._connectionsModel).RaiseChanged(node);
            }
        }

        public EthernetIPConnection GetSelectedConnection()
        {
            EthernetIPConnection con = null;
            if (this._ttVConnections.SelectedNodes.Count > 0)
            {
                // If the node is not an EthernetIPConnectionSelectNode the cast throws; the empty
                // catch turns that, and any other failure here, into a null result.
                try
                {
                    TreeTableViewNode selectedNode = this._ttVConnections.SelectedNodes[0];
                    con = ((EthernetIPConnectionSelectNode)this._ttVConnections.GetModelNode(selectedNode)).ItemData;
                }
                catch
                {
                }
            }
            return con;
        }

        private void _ttVConnections_SelectionChanged(object sender, EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        public System.Collections.ArrayList Connections
        {
            get
            {
                return _connections;
            }
            set
            {
                // Setting null keeps the current list, because Reload ignores null.
                Reload(value);
            }
        }
    }
}
