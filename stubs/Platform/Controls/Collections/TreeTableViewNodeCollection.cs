// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Controls.Collections
{
    /// <summary>
    /// The child nodes of a TreeTableViewNode or the root nodes of a TreeTableView. A collection
    /// made with the public constructor is a plain list that owns nothing.
    /// </summary>
    public class TreeTableViewNodeCollection : IList<TreeTableViewNode>, IList
    {
        private readonly List<TreeTableViewNode> _list = new List<TreeTableViewNode>();
        private readonly TreeTableView _view;
        private readonly TreeTableViewNode _owner;

        public TreeTableViewNodeCollection()
        {
        }

        internal TreeTableViewNodeCollection(TreeTableView view, TreeTableViewNode owner)
        {
            _view = view;
            _owner = owner;
        }

        private bool IsOwned
        {
            get { return _view != null || _owner != null; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public TreeTableViewNode this[int index]
        {
            get { return _list[index]; }
            set
            {
                RemoveAt(index);
                Insert(index, value);
            }
        }

        public void Add(TreeTableViewNode node)
        {
            Insert(_list.Count, node);
        }

        public virtual void Insert(int index, TreeTableViewNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (IsOwned)
            {
                if (node.Parent != null || node.View != null)
                    node.Remove();
                TreeTableViewNode.Attach(node, _view, _owner);
            }
            _list.Insert(index, node);
            if (IsOwned)
                NodesChanged();
        }

        public bool Remove(TreeTableViewNode node)
        {
            int index = _list.IndexOf(node);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public virtual void RemoveAt(int index)
        {
            TreeTableViewNode node = _list[index];
            _list.RemoveAt(index);
            if (IsOwned)
            {
                TreeTableView view = ViewOfOwner;
                if (view != null)
                    view.OnViewNodeRemoved(node);
                TreeTableViewNode.Attach(node, null, null);
                NodesChanged();
            }
        }

        public virtual void Clear()
        {
            if (!IsOwned)
            {
                _list.Clear();
                return;
            }
            while (_list.Count > 0)
                RemoveAt(_list.Count - 1);
        }

        public virtual bool Contains(TreeTableViewNode node)
        {
            return _list.Contains(node);
        }

        public int IndexOf(TreeTableViewNode node)
        {
            return _list.IndexOf(node);
        }

        public void CopyTo(TreeTableViewNode[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<TreeTableViewNode> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        bool ICollection<TreeTableViewNode>.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (TreeTableViewNode)value; }
        }

        int IList.Add(object value)
        {
            Add((TreeTableViewNode)value);
            return _list.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return Contains(value as TreeTableViewNode);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as TreeTableViewNode);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (TreeTableViewNode)value);
        }

        void IList.Remove(object value)
        {
            Remove(value as TreeTableViewNode);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_list).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        private TreeTableView ViewOfOwner
        {
            get { return _view ?? (_owner != null ? _owner.View : null); }
        }

        private void NodesChanged()
        {
            TreeTableView view = ViewOfOwner;
            if (view != null)
                view.OnViewNodesChanged();
        }

        // The view fills and trims the collections of model-bound nodes itself, without the
        // attach and notify steps of the public members.
        internal List<TreeTableViewNode> InnerList
        {
            get { return _list; }
        }
    }
}
