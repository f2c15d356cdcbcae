using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class EthernetIPParameterModel : AbstractTreeTableModel
    {
        private TreeTableView _view;

        /// <summary>
        /// Creates a new instance of the EthernetIPParameterModel class.
        /// </summary>
        /// <param name="view"></param>
        public EthernetIPParameterModel(TreeTableView view)
        {
            //set obj
            _view = view;
            //set col
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnLine, HorizontalAlignment.Left,
            MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left,
                MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The value column uses the generic editor so it shows a choice list or a checked text
            // box depending on the cell.
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnValue, HorizontalAlignment.Left,
                GenericCellTreeTableViewRenderer.Generic, MyGenericCellTreeTableViewEditor.Silent, true);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength, HorizontalAlignment.Left,
                MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnAbort, HorizontalAlignment.Left,
                MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnJump, HorizontalAlignment.Left,
                MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnNextLine, HorizontalAlignment.Left,
                MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnComment, HorizontalAlignment.Left,
                MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>
        /// Raises the <see cref="AbstractTreeTableModel.Changed"/> event for the specified
        /// node. The node must be element of this model.
        /// </summary>
        /// <param name="node">The node which is changed.</param>
        public void RaiseChanged(ParamNode node)
        {
            if (null == node) { throw new ArgumentNullException("node"); }
            // A node without a parent is a root, so its position is looked up in the sentinel.
            int nIndex = (node.Parent != null)
                ? node.Parent.GetIndex(node)
                : base.UnderlyingModel.Sentinel.GetIndex(node);
            base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
        }
        /// <summary>
        /// Removes the specified node from the model.
        /// </summary>
        /// <param name="node">The node to remove.</param>
        public void RemoveNode(ParamNode node)
        {
            if (null == node) { throw new ArgumentNullException("node"); }
            int nIndex = (node.Parent != null)
                ? node.Parent.GetIndex(node)
                : base.UnderlyingModel.Sentinel.GetIndex(node);
            // Only nodes with a parent raise the removed event here; root removal is left to
            // RemoveRootNode.
            if (node.Parent != null)
            {
                ParamNode parent = (ParamNode)node.Parent;
                parent.RemoveChild(node);
                this.RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, node));
            }
            else
            {
                UnderlyingModel.RemoveRootNode(nIndex);

            }

        }

        /// <summary>
        /// Forces the view to reevaluate all items and subitems of the first node.
        /// </summary>
        public void Invalidate()
        {
            // With no nodes there is nothing to refresh.
            if (1 > base.UnderlyingModel.Sentinel.ChildCount)
                return;

            ITreeTableNode first = base.UnderlyingModel.Sentinel.GetChild(0);
            int nIndex = (first.Parent != null)
                ? first.Parent.GetIndex(first)
                : base.UnderlyingModel.Sentinel.GetIndex(first);
            // A structure change on the first node makes the view rebuild all rows below it too.
            base.RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, first));
        }


        /// <summary>
        /// Adds a new children to this node's collection of children
        /// as root node.
        /// </summary>
        public ParamNode AddParameterNode(CIPParameter item)
        {
            ParamNode node = null;
            try
            {
                // BeginUpdate and EndUpdate bracket the addition so the view redraws once, even if
                // adding throws.
                _view.BeginUpdate();
                node = new ParamNode(item, this);

                base.UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }
            return node;
        }
        /// <summary>
        /// Inserts a new children to this node's collection of children
        /// at the specified index.
        /// </summary>
        public void InsertParameterNode(int iIndex, CIPParameter item)
        {
            try
            {
                _view.BeginUpdate();
                ParamNode node = new ParamNode(item, this);
                // iIndex is a position among root nodes.
                base.UnderlyingModel.InsertRootNode(iIndex, node);
            }
            finally
            {
                _view.EndUpdate();
            }
        }


        /// <summary>
        /// Retruns the underlying tree table view.
        /// </summary>
        public TreeTableView View
        {
            get { return _view; }
        }
    }
}
