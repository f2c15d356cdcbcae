/*
 * Defines the columns of a tree table that lists SDO startup entries as flat root rows, and adds,
 * inserts, removes and refreshes those rows. The constructor adds each visible column and records,
 * in the same order, which SDONode column constant it shows. SDONode calls MapColumn to turn a
 * view column index into that constant before reading, writing or checking a cell. The index
 * column is headed IDN for Sercos devices and index/subindex otherwise, and the abort, jump and
 * next-line columns appear only when startup logic is visible.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    class RemoteDeviceSDOConfigModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Needed so that adding rows can be batched between BeginUpdate and EndUpdate.
        /// </summary>
        TreeTableView _view;
        bool _bIsSercos;
        public bool IsSercos
        {
            get { return _bIsSercos; }
        }

        /// <summary>
        /// An index at or beyond the number of columns added throws from the list indexer.
        /// </summary>
        public int MapColumn(int nColumnIndex)
        {
            return _columnMap[nColumnIndex];
        }
        
        /// <summary>
        /// The list position is the view column and the value is an SDONode constant; with the
        /// logic columns hidden, view column 5 maps to COLUMN_COMMENT (8).
        /// </summary>
        List<int> _columnMap = new List<int>();

        public RemoteDeviceSDOConfigModel(TreeTableView view, bool bIsSercos)
        {
            _bIsSercos = bIsSercos;
            _view = view;
            
            // Each AddColumn must be followed by its _columnMap entry; a column added without one
            // shifts every later mapping.
            UnderlyingModel.AddColumn(Strings.TreetableColumnLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            _columnMap.Add(SDONode.COLUMN_LINE);

            if (bIsSercos)
                UnderlyingModel.AddColumn(Strings.TreetableColumnIDN, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            else
                UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            _columnMap.Add(SDONode.COLUMN_INDEX);

            UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            _columnMap.Add(SDONode.COLUMN_NAME);

            // The value column uses the silent editor, so failing numeric input is trimmed by the
            // cell data instead of raising an error.
            UnderlyingModel.AddColumn(Strings.TreetableColumnValue, HorizontalAlignment.Left, MyGenericCellTreeTableViewRenderer.Generic, MyGenericCellTreeTableViewEditor.Silent, true);
            _columnMap.Add(SDONode.COLUMN_VALUE);

            UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            _columnMap.Add(SDONode.COLUMN_LENGTH);
            
            if (EtherCATAdaption.SlaveStartupParametersLogicVisible)
            {
                UnderlyingModel.AddColumn(Strings.TreetableColumnAbort, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                _columnMap.Add(SDONode.COLUMN_CHECKABORT);

                UnderlyingModel.AddColumn(Strings.TreetableColumnJump, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                _columnMap.Add(SDONode.COLUMN_CHECKJUMP);

                UnderlyingModel.AddColumn(Strings.TreetableColumnNextLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                _columnMap.Add(SDONode.COLUMN_JUMPLINE);
            }
            
            UnderlyingModel.AddColumn(Strings.TreetableColumnComment, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            _columnMap.Add(SDONode.COLUMN_COMMENT);
        }

        #region Helper methods

        public void RaiseChanged(SDONode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // SDONode.Parent is always null, so the index is taken from the root list, and the
            // node is passed as both the parent argument and the child.
            int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
            RaiseChanged(new TreeTableModelEventArgs(node, nIndex, node));
        }

        public void RemoveNode(SDONode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
            // For SDONode rows this branch is never taken; the row is removed from the root list
            // by its index.
            if (node.Parent != null)
            {
                SDONode parent = (SDONode)node.Parent;
                parent.RemoveChild(node);
                RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, node));
            }
            else
                UnderlyingModel.RemoveRootNode(nIndex);
        }

        public void Invalidate()
        {
            // Only the first root row is named in the event, and with no rows no event is raised.
            if (UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode child = UnderlyingModel.Sentinel.GetChild(0);
                int nIndex = child.Parent != null ? child.Parent.GetIndex(child) : UnderlyingModel.Sentinel.GetIndex(child);
                RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, child));
            }
        }

        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }

        public SDONode AddSDONode(SDOITEM item)
        {
            SDONode n = null;
            try
            {
                // EndUpdate sits in finally so the view resumes even if creating or adding the
                // node throws.
                _view.BeginUpdate();
                n = new SDONode(item, this);
                UnderlyingModel.AddRootNode(n);
            }
            finally
            {
                _view.EndUpdate();
            }
            return n;
        }

        public void InsertSDONode(int iIndex, SDOITEM item)
        {
            try
            {
                _view.BeginUpdate();
                SDONode n = new SDONode(item, this);
                UnderlyingModel.InsertRootNode(iIndex, n);
            }
            finally
            {
                _view.EndUpdate();
            }
        }
        
        public TreeTableView View { get { return _view; } }

        #endregion        
    }
}
