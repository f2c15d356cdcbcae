/*
 * Builds a read-only tree table of object dictionary entries with five columns: index/subindex,
 * name, access type, data type and default value. AddSDORootNode adds top-level entries directly
 * to the underlying model. AddSDOChild builds a child under an existing node and then raises an
 * insertion event at the child's position. Each SDOSelectNode wraps one ODObject and formats it on
 * demand in GetValue, where a hexadecimal IEC converter renders the index column. No cell can be
 * edited or written.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibraryManagement;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class RemoteDeviceSDOSelectModel : AbstractTreeTableModel
    {
        private TreeTableView _view;

        /// <summary>
        /// The five columns are added in the order of SDOSelectNode's COLUMN_* constants, so
        /// GetValue's column numbers line up with them. Every column is added with the final flag
        /// false.
        /// </summary>
        public RemoteDeviceSDOSelectModel(TreeTableView view)
        {
            _view = view;
            UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnAccessType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnDefault, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public SDOSelectNode AddSDORootNode(ODObject item)
        {
            SDOSelectNode root = null;

            // Passing a null parent makes the node its own root.
            root = new SDOSelectNode(item, this, null);
            UnderlyingModel.AddRootNode(root);
            return root;
        }

        public SDOSelectNode AddSDOChild(ODObject item, SDOSelectNode parent)
        {
            SDOSelectNode node = new SDOSelectNode(item, this, parent);
            // The node constructor has already appended the node to parent's child list, so
            // GetIndex returns its real position. This must happen after construction, and parent
            // must not be null here.
            RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
          
            return node;
        }

        public TreeTableView View
        {
            get { return _view; }
        }
    }

    /// <summary>
    /// A tree node that wraps one ODObject and shows it as one read-only row.
    /// </summary>
    internal class SDOSelectNode : ITreeTableNode
    {
        private ODObject _node;
        private RemoteDeviceSDOSelectModel _model;
        private SDOSelectNode _root;                // root node
        private SDOSelectNode _parent;              // parent node

        const int COLUMN_INDEX = 0;
        const int COLUMN_NAME = 1;
        const int COLUMN_FLAGS = 2;
        const int COLUMN_TYPE = 3;
        const int COLUMN_DEFAULT = 4;

        public ODObject ItemData
        {
            get { return _node; }
        }

        private System.Collections.ArrayList _children = new System.Collections.ArrayList();	// children list

		/// <summary>
		/// Construction links the node into the parent's child list, so children appear in the
		/// order they are created. Nothing in this class removes them again.
		/// </summary>
		public SDOSelectNode(ODObject item, RemoteDeviceSDOSelectModel model, SDOSelectNode parent)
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
            // The converter is fetched on every call in hexadecimal display mode.
            IConverterToIEC c2iec = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            switch (nColumnIndex)
            {
                case COLUMN_INDEX:
                    // An entry with index 0 shows its name in the index column instead of a
                    // number.
                    if (_node.uiIndex == 0)
                        return _node.sName;
                    else
                    {
                        string sIndex;

                        // A top-level row with subindex 0 shows its index. If that row has no
                        // children, the suffix ":16#00" is added so it reads as index plus
                        // subindex 0. Every other row shows only ":" followed by its subindex.
                        if (_node.usSubIndex == 0 && (_parent == null))
                        {
                            sIndex = c2iec.GetInteger(_node.uiIndex, TypeClass.Int);
                            if(!HasChildren)
                                sIndex += ":16#00";
                        }
                        else
                            sIndex = ":" + c2iec.GetInteger(_node.usSubIndex, TypeClass.SInt);

                        return sIndex;
                    }

                case COLUMN_NAME:
                    return _node.sName;

                case COLUMN_FLAGS:
                    // The access type is hidden when the entry has no data type.
                    if (String.IsNullOrEmpty(_node.sDataType))
                        return "";
                    return _node.sAccessType;
                
                case COLUMN_TYPE:
                    return _node.sDataType;

                case COLUMN_DEFAULT:
                    return _node.sDefault;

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
            // Any attempt to write a cell throws. This matches IsEditable returning false for
            // every column.
            throw new System.InvalidOperationException("This cell is read-only.");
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
            // Any position at or past the end of the child list yields null rather than an
            // exception.
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];

            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }
    }
}
