/*
 * Shows one row per SDO channel in a flat tree table with five columns: channel, enable checkbox,
 * node ID, client COB-ID and server COB-ID. Each SDOChannelNode reads and writes the
 * SDOChannelProperties object it was given, so edits go straight into the caller's objects. The
 * COB-ID columns are computed from the node ID and are shown only for enabled channels. The caller
 * sets the DoubleNodeID flag on a node, and SDOChannelLabelViewRenderer uses it, together with the
 * read-only state, to colour text. PreviousNodeID only stores a value for callers to restore
 * later.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibraryManagement;
using System.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class SDOChannelSelectModel : AbstractTreeTableModel
    {
        private TreeTableView _view;

        /// <summary>
        /// Columns are added in the order of SDOChannelNode's COLUMN_* constants. Only the enable
        /// and node ID columns are added with the final flag true, using a checkbox editor and a
        /// numeric editor.
        /// </summary>
        public SDOChannelSelectModel(TreeTableView view)
        {
            _view = view;
            this.UnderlyingModel.AddColumn(Strings.SDOChannel_Channel, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.SDOChannel_Enable, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox, true);
            this.UnderlyingModel.AddColumn(Strings.SDOChannel_NodeID, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, NumericTableViewEditor.DeviceNodeID, true);
            this.UnderlyingModel.AddColumn(Strings.SDOChannel_ClientCOBID, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.SDOChannel_ServerCOBID, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public SDOChannelNode AddSDOChannelNode(SDOChannelProperties item)
        {
            SDOChannelNode root = null;
            try
            {
                // EndUpdate sits in the finally block, so the view resumes updating even if
                // building or adding the node throws.
                _view.BeginUpdate();

                // A null parent makes every channel a top-level row.
                root = new SDOChannelNode(item, this, null);
                UnderlyingModel.AddRootNode(root);
            }
            finally
            {
                _view.EndUpdate();
            }

            return root;
        }

        public TreeTableView View
        {
            get { return _view; }
        }
    }

    /// <summary>
    /// A tree node for one SDO channel. The model only creates root nodes, so the child list stays
    /// empty for them.
    /// </summary>
    internal class SDOChannelNode : ITreeTableNode
    {
        private SDOChannelProperties _node;
        private SDOChannelSelectModel _model;
        private SDOChannelNode _root;                // root node
        private SDOChannelNode _parent;              // parent node

        // is this node a double node id node
        private bool _bDoubleNodeID;

        // node id that was set before editing. It has to be restored after a cancel edit
        private UInt16 _usPreviousNodeID;

        // column ids
        public const int COLUMN_CHANNEL         = 0;
        public const int COLUMN_ENABLE          = 1;
        public const int COLUMN_NODEID          = 2;
        public const int COLUMN_CLIENTCOBID     = 3;
        public const int COLUMN_SERVERCOBID     = 4;

        /// <summary>
        /// Not computed here: it is set from outside and read by the renderer to paint the row red.
        /// </summary>
        public bool DoubleNodeID
        {
            get { return _bDoubleNodeID; }
            set { _bDoubleNodeID = value; }
        }

        /// <summary>
        /// Plain storage with no logic of its own. The node keeps the value but never restores it
        /// itself.
        /// </summary>
        public UInt16 PreviousNodeID
        {
            get { return _usPreviousNodeID; }
            set { _usPreviousNodeID = value; }
        }

        public SDOChannelProperties ItemData
        {
            get { return _node; }
        }

		private System.Collections.ArrayList _children = new System.Collections.ArrayList();	// children list



		public SDOChannelNode(SDOChannelProperties item, SDOChannelSelectModel model, SDOChannelNode parent)
        {
            if (parent == null)
                _root = this;
            else
                parent._children.Add(this);

            _node = item;
            _model = model;
            _parent = parent;
        }

        public Object GetValue(int nColumnIndex)
        {
            IConverterToIEC c2iec = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            switch (nColumnIndex)
            {
                case COLUMN_CHANNEL:
                    // The channel number is returned as its raw byte value.
                    return _node.byChannel;

                case COLUMN_ENABLE:
                    return _node.bEnabled;

                case COLUMN_NODEID:
                    // A value above 127 is written back as 0, so reading this cell can change the
                    // underlying data. Disabled channels show an empty cell.
                    if (_node.bEnabled)
                    {
                        if (_node.usNodeID < 0 || _node.usNodeID > 127)
                            _node.usNodeID = 0;
                        return _node.usNodeID;
                    }
                    return String.Empty;
                
                case COLUMN_CLIENTCOBID:
                    if (_node.bEnabled)
                        return "16#" + String.Format("{0:X03}", _node.usNodeID + 0x600);
                    return String.Empty;

                case COLUMN_SERVERCOBID:
                    if (_node.bEnabled)
                        return "16#" + String.Format("{0:X03}", _node.usNodeID + 0x580);
                    return String.Empty;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public void SetValue(int nColumnIndex, Object value)
        {
            bool bChanged = false;

            switch (nColumnIndex)
            {
                case COLUMN_ENABLE:
                    // A non-bool value is ignored, and no change event is raised.
                    if (value is bool)
                    {
                        _node.bEnabled = (bool)value;
                        bChanged = true;
                    }
                    break;

                case COLUMN_NODEID:
                    // The unboxing cast needs a boxed UInt16; any other boxed type throws
                    // InvalidCastException. Values above 127 are clamped to 127, unlike GetValue,
                    // which resets them to 0.
                    _node.usNodeID = (UInt16)value;
                    if (_node.usNodeID < 0)
                        _node.usNodeID = 0;
                    if (_node.usNodeID > 127)
                        _node.usNodeID = 127;
                    bChanged = true;
                    break;
            }

            // Only the enable and node ID columns raise a change event. Writes to any other column
            // are silently ignored.
            if (bChanged)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];

            return null;
        }

        /// <summary>
        /// A read-only channel blocks every column. Otherwise the enable column is always editable,
        /// and every other column is editable only while the channel is enabled.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (_node.bReadOnly)
                return false;

            if (nColumnIndex == SDOChannelNode.COLUMN_ENABLE)
                return true;
            
            return _node.bEnabled;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }
    }

    /// <summary>
    /// A label renderer that greys out fixed columns and read-only channels and paints duplicate
    /// node IDs in red.
    /// </summary>
    internal class SDOChannelLabelViewRenderer : LabelTreeTableViewRenderer
    {
        public SDOChannelLabelViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        /// <summary>
        /// The channel and COB-ID columns, and every cell of a read-only channel, use a lightened
        /// colour: light red when DoubleNodeID is set, otherwise the view's lightened fore colour.
        /// Other cells turn plain red when DoubleNodeID is set. Everything else falls back to the
        /// base brush. A new brush is created on each call.
        /// </summary>
        protected override System.Drawing.Brush GetForeColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
        {
            SDOChannelNode sdoNode = node.View.GetModelNode(node) as SDOChannelNode;

            // error case have to be marked
            if (sdoNode != null && sdoNode.ItemData != null)
            {
                // handling read only entries 
                if (    (nColumnIndex == SDOChannelNode.COLUMN_CHANNEL ||
                        nColumnIndex == SDOChannelNode.COLUMN_CLIENTCOBID ||
                        nColumnIndex == SDOChannelNode.COLUMN_SERVERCOBID ) ||
                        sdoNode.ItemData.bReadOnly)
                {
                    // the disabled foreground is to use
                    if (sdoNode.DoubleNodeID)
                        return new SolidBrush(ControlPaint.LightLight(Color.Red));
                    else
                        return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));                    
                }

                if (sdoNode.DoubleNodeID)
                    return new SolidBrush(Color.Red);
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        /// <summary>
        /// One shared instance, without path ellipses, is used for all three text columns.
        /// </summary>
        private static ITreeTableViewRenderer s_normalString = new SDOChannelLabelViewRenderer(false);
    }
}
