/*
 * Presents CIPParameter objects as a flat list of root rows in a four-column tree table: name,
 * data type, bit length and help string. AddParameterNode and InsertParameterNode wrap each
 * parameter in a ParamNNode and attach it to the underlying model's root level. While a row is
 * added, updates on the TreeTableView are suspended. Each ParamNNode keeps a reference to this
 * model and calls RaiseChanged after a cell edit so the view repaints that row. RemoveNode,
 * Invalidate and SwapNodes find a row's position through the sentinel whenever the node reports no
 * parent, and then raise removal or structure-change events.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class ParamNModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The view passed to the constructor; AddParameterNode and InsertParameterNode use it to
        /// batch updates, and View exposes it.
        /// </summary>
        private TreeTableView _view;
        
        public ParamNModel(TreeTableView view)
        {
            _view = view;
            // ParamNNode reads and writes cells by ParamNColumnIndex, so the order of these four
            // AddColumn calls has to match that enumeration's Name, DataType, BitSize and
            // Description values.
            this.UnderlyingModel.AddColumn(
                 Strings.TreetableColumnName,
                 HorizontalAlignment.Left,
                 MyLabelTreeTableViewRenderer.NormalString, 
                 TextBoxTreeTableViewEditor.TextBox, 
                 true);
            // This column uses a generic renderer because ParamNNode returns a cell-data object
            // here rather than a plain string.
            this.UnderlyingModel.AddColumn(
                 Strings.TreetableColumnDataType,
                 HorizontalAlignment.Left,
                 GenericCellTreeTableViewRenderer.Generic,
                 MyGenericCellTreeTableViewEditor.Silent, 
                 false);

            this.UnderlyingModel.AddColumn(
                 Strings.TreetableColumnBitLength,
                 HorizontalAlignment.Left,
                 MyLabelTreeTableViewRenderer.NormalString, 
                 TextBoxTreeTableViewEditor.TextBox, 
                 true);

            this.UnderlyingModel.AddColumn(
                 Strings.TreetableColumnHelpString,
                 HorizontalAlignment.Left, 
                 MyLabelTreeTableViewRenderer.NormalString,
                 TextBoxTreeTableViewEditor.TextBox, 
                 true);
            
        }
        /// <summary>
        /// Throws ArgumentNullException for a null node. Otherwise it finds the row index under the
        /// node's parent, or under the sentinel when Parent is null, and raises a change event for
        /// that position.
        /// </summary>
        public void RaiseChanged(ParamNNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // ParamNNode.Parent always returns null, so for these rows the index comes from the
            // sentinel's child list.
            int nIndex = ((node.Parent != null) ?
                node.Parent.GetIndex(node) :
                this.UnderlyingModel.Sentinel.GetIndex(node));
            
            base.RaiseChanged(
                new TreeTableModelEventArgs(node.Parent, nIndex, node));
        }
        /// <summary>
        /// Computes the row index before the node is detached, because once it is removed GetIndex
        /// can no longer find it.
        /// </summary>
        public void RemoveNode(ParamNNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            int nIndex = ((node.Parent != null) ?
                node.Parent.GetIndex(node) :
                this.UnderlyingModel.Sentinel.GetIndex(node));
            if (node.Parent != null)
            {
                ParamNNode parent = (ParamNNode)node.Parent;
                parent.RemoveChild(node);
                RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, node));
            }
            else
            {
                // Root rows are removed by index through the underlying model, which takes care of
                // its own notification, so no RaiseRemoved call is made here.
                this.UnderlyingModel.RemoveRootNode(nIndex);
            }
        }

        /// <summary>
        /// Raises one structure-change event for the first root row only, with a null parent. When
        /// the list is empty, nothing is raised.
        /// </summary>
        public void Invalidate()
        {
            if ((this.UnderlyingModel.Sentinel.ChildCount > 0))
            {
                ITreeTableNode node = this.UnderlyingModel.Sentinel.GetChild(0);
                int nIndex = ((node.Parent != null) ?
                    node.Parent.GetIndex(node) :
                    this.UnderlyingModel.Sentinel.GetIndex(node));
                RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
            }
        }
        
        /// <summary>
        /// Appends the parameter as the last root row and returns its node. The finally block
        /// restores view updates even if the ParamNNode constructor throws, for example on a null
        /// item, and the exception still propagates.
        /// </summary>
        public ParamNNode AddParameterNode(CIPParameter item)
        {
            ParamNNode node = null;
                        
            try
            {
                _view.BeginUpdate();   /*decrease number of events invoked*/
                node = new ParamNNode(item, this);
                this.UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }


            return node;
        }
       
        /// <summary>
        /// Same as AddParameterNode, except that the row is placed at iIndex among the root rows
        /// and the new node is not returned.
        /// </summary>
        public void InsertParameterNode(int iIndex, CIPParameter item)
        {

            try
            {
                _view.BeginUpdate();   /*decrease number of events invoked*/
                ParamNNode node = new ParamNNode(item, this);
                this.UnderlyingModel.InsertRootNode(iIndex, node);
            }
            finally
            {
                _view.EndUpdate();
            }

        }

        public TreeTableView View
        { 
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Looks up by position among the root rows only, since ParamNNode rows have no children.
        /// </summary>
        public ITreeTableNode GetNode(int index)
        {
            return this.UnderlyingModel.Sentinel.GetChild(index);
        }

        /// <summary>
        /// Swaps two root rows in the sentinel, then raises a structure change for each index. Each
        /// event carries the node that now sits there; after swapping 0 and 2, the event for index
        /// 0 carries the former row 2.
        /// </summary>
        public void SwapNodes(int index1, int index2)
        {
            UnderlyingModel.Sentinel.SwapChildren(index1, index2);
            UnderlyingModel.RaiseStructureChanged(new TreeTableModelEventArgs(null, index1, GetNode(index1)));
            UnderlyingModel.RaiseStructureChanged(new TreeTableModelEventArgs(null, index2, GetNode(index2)));
        }

    }
}
