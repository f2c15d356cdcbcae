// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A row of a TreeTableView. A view that shows a model makes one per model node it has shown
    /// (GetModelNode/GetViewNode map them); a view without a model shows nodes that the caller
    /// makes and fills through CellValues.
    /// </summary>
    public class TreeTableViewNode
    {
        private TreeTableView _rootView;
        private TreeTableViewNode _parent;
        private TreeTableViewNodeCollection _nodes;
        private readonly CellValueList _cellValues;
        internal readonly ITreeTableNode ModelNode;
        internal bool ChildrenLoaded;
        internal bool IsExpanded;
        internal int Row = -1;
        internal int RowVersion = -1;

        public TreeTableViewNode()
        {
            _cellValues = new CellValueList(this);
        }

        internal TreeTableViewNode(TreeTableView view, TreeTableViewNode parent, ITreeTableNode modelNode)
            : this()
        {
            _rootView = parent == null ? view : null;
            _parent = parent;
            ModelNode = modelNode;
        }

        internal static void Attach(TreeTableViewNode node, TreeTableView rootView, TreeTableViewNode parent)
        {
            node._rootView = rootView;
            node._parent = parent;
        }

        public TreeTableView View
        {
            get { return _parent != null ? _parent.View : _rootView; }
        }

        public TreeTableViewNode Parent
        {
            get { return _parent; }
        }

        public TreeTableViewNodeCollection Nodes
        {
            get
            {
                if (_nodes == null)
                    _nodes = new TreeTableViewNodeCollection(null, this);
                TreeTableView view = View;
                if (view != null)
                    view.EnsureChildren(this);
                return _nodes;
            }
        }

        // The children as far as they are made, without making them.
        internal TreeTableViewNodeCollection LoadedNodes
        {
            get
            {
                if (_nodes == null)
                    _nodes = new TreeTableViewNodeCollection(null, this);
                return _nodes;
            }
        }

        internal bool HasChildNodes
        {
            get
            {
                if (ModelNode != null && !ChildrenLoaded)
                {
                    // A model node that throws while reporting its children counts as having none;
                    // the exception is swallowed here.
                    try { return ModelNode.HasChildren && ModelNode.ChildCount > 0; }
                    catch { return false; }
                }
                return _nodes != null && _nodes.Count > 0;
            }
        }

        internal int Level
        {
            get { return _parent == null ? 0 : _parent.Level + 1; }
        }

        /// <summary>One value per column: read from the model node and kept until the model reports a change.</summary>
        public CellValueList CellValues
        {
            get { return _cellValues; }
        }

        internal void InvalidateCellValues()
        {
            _cellValues.Invalidate();
        }

        private TreeTableViewNodeCollection Siblings
        {
            get
            {
                if (_parent != null)
                    return _parent.LoadedNodes;
                TreeTableView view = _rootView;
                return view != null ? view.Nodes : null;
            }
        }

        public int Index
        {
            get
            {
                TreeTableViewNodeCollection siblings = Siblings;
                return siblings != null ? siblings.IndexOf(this) : -1;
            }
        }

        public TreeTableViewNode NextNode
        {
            get
            {
                TreeTableViewNodeCollection siblings = Siblings;
                if (siblings == null)
                    return null;
                int index = siblings.IndexOf(this);
                return index >= 0 && index + 1 < siblings.Count ? siblings[index + 1] : null;
            }
        }

        public TreeTableViewNode PrevNode
        {
            get
            {
                TreeTableViewNodeCollection siblings = Siblings;
                if (siblings == null)
                    return null;
                int index = siblings.IndexOf(this);
                return index > 0 ? siblings[index - 1] : null;
            }
        }

        public TreeTableViewNode NextVisibleNode
        {
            get
            {
                TreeTableView view = View;
                if (view == null)
                    return null;
                int row = view.GetRowOfNode(this);
                return row >= 0 ? view.GetNodeAtRow(row + 1) : null;
            }
        }

        public TreeTableViewNode PrevVisibleNode
        {
            get
            {
                TreeTableView view = View;
                if (view == null)
                    return null;
                int row = view.GetRowOfNode(this);
                return row > 0 ? view.GetNodeAtRow(row - 1) : null;
            }
        }

        public bool Expanded
        {
            get { return IsExpanded; }
        }

        /// <summary>True if all parents are expanded, so the node has a row.</summary>
        public bool Visible
        {
            get
            {
                if (View == null)
                    return false;
                for (TreeTableViewNode p = _parent; p != null; p = p._parent)
                {
                    if (!p.IsExpanded)
                        return false;
                }
                return true;
            }
        }

        /// <summary>True if the node's row lies in the scrolled client area.</summary>
        public bool Displayed
        {
            get
            {
                TreeTableView view = View;
                return view != null && view.IsRowDisplayed(view.GetRowOfNode(this));
            }
        }

        public bool Selected
        {
            get
            {
                TreeTableView view = View;
                return view != null && view.SelectedNodes.Contains(this);
            }
            set
            {
                TreeTableView view = View;
                if (view != null)
                    view.SetNodeSelected(this, value);
            }
        }

        public bool Focused
        {
            get
            {
                TreeTableView view = View;
                return view != null && view.FocusedNode == this;
            }
        }

        public bool IsFocused(out int iColumn)
        {
            TreeTableView view = View;
            if (view != null && view.FocusedNode == this)
            {
                view.GetFocusedNode(out iColumn);
                return true;
            }
            iColumn = -1;
            return false;
        }

        public void Focus(int nColumnIndex)
        {
            TreeTableView view = View;
            if (view != null)
                view.SetFocusedNode(this, nColumnIndex);
        }

        public void Focus(int nColumnIndex, bool bEnsureVisible)
        {
            Focus(nColumnIndex);
            if (bEnsureVisible)
                EnsureVisible(nColumnIndex);
        }

        /// <summary>Expands all parents and scrolls the view so that the row and the column show.</summary>
        public void EnsureVisible(int nColumnIndex)
        {
            TreeTableView view = View;
            if (view != null)
                view.EnsureNodeVisible(this, nColumnIndex);
        }

        public void Expand()
        {
            TreeTableView view = View;
            if (view != null)
                view.ExpandNode(this);
            else
                IsExpanded = true;
        }

        public void Collapse()
        {
            TreeTableView view = View;
            if (view != null)
                view.CollapseNode(this);
            else
                IsExpanded = false;
        }

        /// <summary>Collapses this node and every node below it.</summary>
        public void CollapseAll()
        {
            if (_nodes != null)
            {
                foreach (TreeTableViewNode child in _nodes)
                    child.CollapseAll();
            }
            Collapse();
        }

        /// <summary>The number of children, or with bIncludeSubTrees of all nodes below this one.</summary>
        public int GetNodeCount(bool bIncludeSubTrees)
        {
            TreeTableViewNodeCollection nodes = Nodes;
            int count = nodes.Count;
            if (bIncludeSubTrees)
            {
                foreach (TreeTableViewNode child in nodes)
                    count += child.GetNodeCount(true);
            }
            return count;
        }

        /// <summary>The row of the node in the view's client coordinates, over all columns.</summary>
        public Rectangle Bounds
        {
            get
            {
                TreeTableView view = View;
                return view != null ? view.GetRowBounds(this) : Rectangle.Empty;
            }
        }

        public Rectangle GetBounds(int nColumnIndex, CellBoundsPortion portion)
        {
            TreeTableView view = View;
            return view != null ? view.GetCellBounds(this, nColumnIndex, portion) : Rectangle.Empty;
        }

        public void BeginEdit(int nColumnIndex)
        {
            TreeTableView view = View;
            if (view != null)
                view.BeginEditCell(this, nColumnIndex, '\0');
        }

        public void EndEdit(int nColumnIndex, bool bCancel)
        {
            TreeTableView view = View;
            if (view != null && view.IsEditingCell(this, nColumnIndex))
                view.EndEditCell(bCancel);
        }

        public bool IsEditing(int nColumnIndex)
        {
            TreeTableView view = View;
            return view != null && view.IsEditingCell(this, nColumnIndex);
        }

        /// <summary>Takes the node out of the view or out of its parent's children.</summary>
        public void Remove()
        {
            if (_parent != null)
                _parent.LoadedNodes.Remove(this);
            else if (_rootView != null)
                _rootView.Nodes.Remove(this);
        }

        /// <summary>
        /// The cell values: for a model node each value is read from the model the first time it
        /// is asked for and kept until the view drops it; otherwise a plain list.
        /// </summary>
        public sealed class CellValueList : IList<object>
        {
            /// <summary>
            /// Marks a slot not yet read from the model, so that a null the model returns is still
            /// kept and not read again.
            /// </summary>
            private static readonly object NotRead = new object();
            private readonly TreeTableViewNode _owner;
            private readonly List<object> _values = new List<object>();

            /// <summary>Values shown in place of the model's while set (index = column).</summary>
            public IList<object> ReplacementValues { get; set; }

            internal CellValueList(TreeTableViewNode owner)
            {
                _owner = owner;
            }

            private ITreeTableNode Model
            {
                get { return _owner.ModelNode; }
            }

            public void Invalidate()
            {
                // Only a model node drops its values; a list that the caller filled through Add or
                // the indexer is kept.
                if (Model != null)
                    _values.Clear();
            }

            private void Fill()
            {
                if (Model == null)
                    return;
                TreeTableView view = _owner.View;
                // The list grows to the view's model column count; a model node without a view
                // gets no slots, so reading any index then throws ArgumentOutOfRangeException.
                int count = view != null ? view.ModelColumnCount : 0;
                while (_values.Count < count)
                    _values.Add(NotRead);
            }

            public object this[int index]
            {
                get
                {
                    // Replacement values win only below their own count; for example, with two
                    // replacements column 2 is still read from the model.
                    if (ReplacementValues != null && index < ReplacementValues.Count)
                        return ReplacementValues[index];
                    Fill();
                    object value = _values[index];
                    if (value == NotRead)
                    {
                        value = Model.GetValue(index);
                        _values[index] = value;
                    }
                    return value;
                }
                set
                {
                    Fill();
                    _values[index] = value;
                }
            }

            public int Count
            {
                get
                {
                    Fill();
                    return _values.Count;
                }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Add and Clear skip Fill, so on a model node Add appends after the slots that exist,
            /// and after Clear the next access pads the list again with unread slots.
            /// </summary>
            public void Add(object item)
            {
                _values.Add(item);
            }

            public void Clear()
            {
                _values.Clear();
            }

            public bool Contains(object item)
            {
                return IndexOf(item) >= 0;
            }

            public void CopyTo(object[] array, int arrayIndex)
            {
                for (int i = 0; i < Count; i++)
                    array[arrayIndex + i] = this[i];
            }

            public IEnumerator<object> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                    yield return this[i];
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int IndexOf(object item)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (Equals(this[i], item))
                        return i;
                }
                return -1;
            }

            public void Insert(int index, object item)
            {
                Fill();
                _values.Insert(index, item);
            }

            public bool Remove(object item)
            {
                int index = IndexOf(item);
                if (index < 0)
                    return false;
                _values.RemoveAt(index);
                return true;
            }

            public void RemoveAt(int index)
            {
                Fill();
                _values.RemoveAt(index);
            }
        }
    }
}
