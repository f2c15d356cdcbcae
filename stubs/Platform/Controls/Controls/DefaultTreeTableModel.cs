// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A tree-table model that holds its columns and its root nodes (the children of its
    /// sentinel) in lists and raises the model events for what it changes itself.
    /// </summary>
    public class DefaultTreeTableModel : ITreeTableModel
    {
        private readonly List<TreeTableViewColumn> _columns = new List<TreeTableViewColumn>();
        private readonly SentinelNode _sentinel = new SentinelNode();

        public DefaultTreeTableModel()
        {
        }

        public ITreeTableNode Sentinel
        {
            get { return _sentinel; }
        }

        public int ColumnCount
        {
            get { return _columns.Count; }
        }

        public int AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
        {
            _columns.Add(new TreeTableViewColumn(stName, alignment, renderer, editor, bEditable));
            RaiseColumnsChanged();
            return _columns.Count - 1;
        }

        public void RemoveColumn(int nColumnIndex)
        {
            _columns.RemoveAt(nColumnIndex);
            RaiseColumnsChanged();
        }

        public TreeTableViewColumn GetColumn(int nColumnIndex)
        {
            return _columns[nColumnIndex];
        }

        public string GetColumnName(int nColumnIndex)
        {
            return _columns[nColumnIndex].Text;
        }

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex)
        {
            return _columns[nColumnIndex].TextAlign;
        }

        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
        {
            return _columns[nColumnIndex].Renderer;
        }

        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
        {
            return _columns[nColumnIndex].Editor;
        }

        public bool IsColumnEditable(int nColumnIndex)
        {
            return _columns[nColumnIndex].Editable;
        }

        public int AddRootNode(ITreeTableNode node)
        {
            InsertRootNode(_sentinel.Children.Count, node);
            return _sentinel.Children.Count - 1;
        }

        public void InsertRootNode(int nIndex, ITreeTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            _sentinel.Children.Insert(nIndex, node);
            RaiseInserted(new TreeTableModelEventArgs(null, nIndex, node));
        }

        public void RemoveRootNode(ITreeTableNode node)
        {
            int nIndex = _sentinel.Children.IndexOf(node);
            if (nIndex < 0)
                return;
            _sentinel.Children.RemoveAt(nIndex);
            RaiseRemoved(new TreeTableModelEventArgs(null, nIndex, node));
        }

        public void RemoveRootNode(int nIndex)
        {
            ITreeTableNode node = _sentinel.Children[nIndex];
            _sentinel.Children.RemoveAt(nIndex);
            RaiseRemoved(new TreeTableModelEventArgs(null, nIndex, node));
        }

        public void ClearRootNodes()
        {
            if (_sentinel.Children.Count == 0)
                return;
            _sentinel.Children.Clear();
            RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }

        /// <summary>
        /// Orders the children of rootNode (null: the root nodes) with the comparer, through the
        /// node's SwapChildren, and with bRecursive the children of every node below it too.
        /// </summary>
        public void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
        {
            SortChildren(rootNode ?? _sentinel, bRecursive, comparer ?? Comparer.Default);
            RaiseStructureChanged(new TreeTableModelEventArgs(rootNode == _sentinel ? null : rootNode, -1, null));
        }

        internal static void SortChildren(ITreeTableNode node, bool bRecursive, IComparer comparer)
        {
            int count = node.ChildCount;
            List<ITreeTableNode> current = new List<ITreeTableNode>(count);
            for (int i = 0; i < count; i++)
                current.Add(node.GetChild(i));
            // A stable order: equal nodes keep their places.
            List<ITreeTableNode> sorted = current.Select((n, i) => new KeyValuePair<int, ITreeTableNode>(i, n))
                .OrderBy(p => p.Value, new ComparerAdapter(comparer)).ThenBy(p => p.Key)
                .Select(p => p.Value).ToList();
            for (int i = 0; i < count; i++)
            {
                if (ReferenceEquals(current[i], sorted[i]))
                    continue;
                int j = i + 1;
                while (!ReferenceEquals(current[j], sorted[i]))
                    j++;
                node.SwapChildren(i, j);
                ITreeTableNode t = current[i];
                current[i] = current[j];
                current[j] = t;
            }
            if (bRecursive)
            {
                foreach (ITreeTableNode child in current)
                {
                    if (child != null && child.HasChildren)
                        SortChildren(child, true, comparer);
                }
            }
        }

        private sealed class ComparerAdapter : IComparer<ITreeTableNode>
        {
            private readonly IComparer _comparer;

            public ComparerAdapter(IComparer comparer)
            {
                _comparer = comparer;
            }

            public int Compare(ITreeTableNode x, ITreeTableNode y)
            {
                return _comparer.Compare(x, y);
            }
        }

        public event TreeTableModelEventHandler Changed;

        public event TreeTableModelEventHandler Inserted;

        public event TreeTableModelEventHandler Removed;

        public event TreeTableModelEventHandler StructureChanged;

        public event EventHandler ColumnsChanged;

        public virtual void RaiseChanged(TreeTableModelEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        public virtual void RaiseInserted(TreeTableModelEventArgs e)
        {
            if (Inserted != null)
                Inserted(this, e);
        }

        public virtual void RaiseRemoved(TreeTableModelEventArgs e)
        {
            if (Removed != null)
                Removed(this, e);
        }

        public virtual void RaiseStructureChanged(TreeTableModelEventArgs e)
        {
            if (StructureChanged != null)
                StructureChanged(this, e);
        }

        public virtual void RaiseColumnsChanged()
        {
            if (ColumnsChanged != null)
                ColumnsChanged(this, EventArgs.Empty);
        }

        /// <summary>The invisible node whose children are the root nodes.</summary>
        private sealed class SentinelNode : ITreeTableNode
        {
            public readonly List<ITreeTableNode> Children = new List<ITreeTableNode>();

            public int ChildCount
            {
                get { return Children.Count; }
            }

            public bool HasChildren
            {
                get { return Children.Count > 0; }
            }

            public ITreeTableNode Parent
            {
                get { return null; }
            }

            public ITreeTableNode GetChild(int nIndex)
            {
                return Children[nIndex];
            }

            public int GetIndex(ITreeTableNode node)
            {
                return Children.IndexOf(node);
            }

            public object GetValue(int nColumnIndex)
            {
                return null;
            }

            public void SetValue(int nColumnIndex, object value)
            {
                throw new InvalidOperationException("The sentinel has no values.");
            }

            public bool IsEditable(int nColumnIndex)
            {
                return false;
            }

            public void SwapChildren(int nIndex1, int nIndex2)
            {
                ITreeTableNode node = Children[nIndex1];
                Children[nIndex1] = Children[nIndex2];
                Children[nIndex2] = node;
            }
        }
    }
}
