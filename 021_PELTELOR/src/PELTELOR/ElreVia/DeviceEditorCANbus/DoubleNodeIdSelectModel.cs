/*
 * Builds a flat two-column tree-table model of device rows, each showing a display name and an
 * editable node ID. Rows are added one at a time as SDO-channel or heartbeat entries. Both kinds
 * share a base row that stores the display name, device name and node ID and keeps a back
 * reference to the model. Editing the node ID column goes through the device node ID numeric
 * editor, caps the result at 127 and raises the model's change event so the view refreshes.
 * RemoveAllNodes empties the table so it can be refilled.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;



namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

    internal class DoubleNodeIdSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The view this model feeds; the Add methods suspend its redraw while a row is inserted.
        /// </summary>
        private TreeTableView _view;
        public DoubleNodeIdSelectModel(TreeTableView view)
        {
            _view = view;
            // Column order must match COLUMN_NAME (0) and COLUMN_NODEID (1) in
            // DoubleNodeIdNodeBase, which GetValue and SetValue switch on.
            UnderlyingModel.AddColumn(Strings.TreetableColumnDevicename, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, false);
            // The node ID column uses the shared DeviceNodeID editor, so its spinner only offers 1
            // to 127.
            UnderlyingModel.AddColumn(Strings.TreetableColumnNodeId, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, NumericTableViewEditor.DeviceNodeID, true);
        }

        /// <summary>
        /// Creates an SDO-channel row for the given device and appends it as a new root row,
        /// returning it so the caller can keep a reference.
        /// </summary>
        public DoubleSDOChannelID AddDoubleNodeID(string stDisplayName, string stDeviceName, ushort usNodeId, byte bySDOChannel)
        {
            DoubleSDOChannelID nodeSDOChannel = null;
            try
            {
                // Redraw is resumed in finally, so the view is not left frozen if construction or
                // insertion throws.
                _view.BeginUpdate();
                nodeSDOChannel = new DoubleSDOChannelID(stDisplayName, stDeviceName, usNodeId, bySDOChannel, this);
                UnderlyingModel.AddRootNode(nodeSDOChannel);
            }
            finally
            {
                _view.EndUpdate();
            }

            return nodeSDOChannel;
        }
        /// <summary>
        /// Same as AddDoubleNodeID, but for a heartbeat row, which carries no SDO channel.
        /// </summary>
        public DoubleHeartbeatID AddDoubleHeartbeatID(string stDisplayName, string stDeviceName, ushort usNodeId)
        {
            DoubleHeartbeatID nodeHeartbeat = null;

            try
            {
                _view.BeginUpdate();
                nodeHeartbeat = new DoubleHeartbeatID(stDisplayName, stDeviceName, usNodeId, this);
                UnderlyingModel.AddRootNode(nodeHeartbeat);
            }
            finally
            {
                _view.EndUpdate();
            }

            return nodeHeartbeat;
        }


        /// <summary>
        /// Removes every root row so the table can be filled again.
        /// </summary>
        public void RemoveAllNodes()
        {
            UnderlyingModel.ClearRootNodes();
        }

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }
    }

    /// <summary>
    /// Row behaviour shared by both row kinds: column 0 returns the display name, column 1 returns
    /// the node ID, and only column 1 accepts edits.
    /// </summary>
    internal abstract class DoubleNodeIdNodeBase : ITreeTableNode
    {
        /// <summary>
        /// Back reference used to raise the change event after an edit.
        /// </summary>
        private DoubleNodeIdSelectModel _model;
        public const int COLUMN_NAME = 0;
        public const int COLUMN_NODEID = 1;

        private string _stDeviceName;
        public string DeviceName
        {
            get
            {
                return _stDeviceName;
            }
        }
        private string _stIdentName;
        private ushort _usNodeId;
        public ushort NodeID
        {
            get
            {
                return _usNodeId;
            }
        }
        /// <summary>
        /// Only read in this class and never filled, so every row reports zero children.
        /// </summary>
        private ArrayList _children = new ArrayList();

        public DoubleNodeIdNodeBase(string stDisplayName, string stDeviceName, ushort usNodeId, DoubleNodeIdSelectModel model)
        {
            _model = model;
            _stDeviceName = stDeviceName;
            _stIdentName = stDisplayName;
            _usNodeId = usNodeId;
        }

        /// <summary>
        /// Maps a column index to the cell value. The node ID is returned as a ushort, which
        /// NumericTableViewEditor casts back to ushort when editing starts. Any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            IConverterToIEC cnvIec = APEnvironment.LanguageModelMgr.GetConverterToIEC (true, true, DisplayMode.ItfSort);
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    return _stIdentName;
                case COLUMN_NODEID:
                    return _usNodeId;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        /// <summary>
        /// Only the node ID column is written; writes to other columns are ignored and raise no
        /// event.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            bool bChanged = false;
            if (nColumnIndex == COLUMN_NODEID)
            {
                // The value is unboxed straight to ushort, so it must arrive as a boxed ushort,
                // which is what NumericTableViewEditor.AcceptEdit returns.
                _usNodeId = (ushort)value;
                if (_usNodeId < 0)
                {
                    _usNodeId = 0;
                }
                // Upper cap: for example, a value of 200 is stored as 127.
                if (_usNodeId > 127)
                {
                    _usNodeId = 127;
                }
                bChanged = true;
            }


            if (bChanged)
            {
                // Tells the model's listeners that this row's node ID column changed.
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
        }

        /// <summary>
        /// IndexOf on the empty list, so this always returns -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Rows have no children, so there is nothing to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
            {
                return _children[nIndex] as ITreeTableNode;
            }
            return null;
        }
        /// <summary>
        /// Returns true only for COLUMN_NODEID.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_NODEID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every row is a root row with no parent.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Row for a device's SDO channel; it adds the channel number to the base fields.
    /// </summary>
    internal class DoubleSDOChannelID : DoubleNodeIdNodeBase
    {
        private byte _bySDOChannel = 1;
        public byte SDOChannel
        {
            get
            {
                return _bySDOChannel;
            }
        }
        public DoubleSDOChannelID(string stDisplayName, string stDeviceName, ushort usNodeId, byte bySDOChannel, DoubleNodeIdSelectModel model)
            : base(stDisplayName, stDeviceName, usNodeId, model)
        {
            _bySDOChannel = bySDOChannel;
        }
    }

    /// <summary>
    /// Row for a device's heartbeat entry; it adds nothing to the base row.
    /// </summary>
    internal class DoubleHeartbeatID : DoubleNodeIdNodeBase
    {
        
        public DoubleHeartbeatID(string stDisplayName, string stDeviceName, ushort usNodeId, DoubleNodeIdSelectModel model)
            : base(stDisplayName, stDeviceName, usNodeId, model)
        {
        }
    }
}
