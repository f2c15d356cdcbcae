/*
 * Keeps an ordered list of child nodes for a tree-table and reports each insertion and removal
 * made through its methods to the shared ITreeTableModel, passing the parent, the child's position
 * and the child. A node added through the AbstractTreeNode overloads takes over its new parent's
 * model and parent link, so a whole subtree reports to one model. Subclasses supply the cell
 * values for each column.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;



namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    public abstract class AbstractTreeNode : ITreeTableNode
    {
        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();
        protected ITreeTableModel _model;
        protected ITreeTableNode _parent;
        
                #region Constructor
        public AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
        {
            _model = treeTableModel;
            _parent = parent;
        }

        /// <summary>
        /// Leaves _model and _parent null, so a node built this way must first be attached through
        /// a parent's AddChild or InsertChild before it adds children of its own, because those
        /// methods call _model.
        /// </summary>
        public AbstractTreeNode()
        {
        }
        #endregion

        public void AddChild(AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            this.AddChild((ITreeTableNode)child);
        }
        public void AddChild(ITreeTableNode child)
        {
            _children.Add(child);
            // GetIndex uses IndexOf, which finds the first match, so if the same child was already
            // in the list the event reports that earlier position rather than the end.
            TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(this, this.GetIndex(child), child);
            _model.RaiseInserted(eventArgs);
        }

        public void InsertChild(int index, AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            // List.Insert accepts 0 to ChildCount; any other index throws before the model is
            // notified.
            _children.Insert(index, child);
            TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(this, this.GetIndex(child), child);
            _model.RaiseInserted(eventArgs);
        }

        internal void RemoveChild(ITreeTableNode child)
        {
            // The index is taken before removal because afterwards IndexOf would return -1; a
            // child that is not in the list raises no event.
            int oldIndex = this.GetIndex(child);
            if (oldIndex >= 0)
            {
                _children.Remove(child);
                TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(this, oldIndex, child);
                _model.RaiseRemoved(eventArgs);
            }
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return this.ChildCount > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return (ITreeTableNode)_children[nIndex];
        }
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        #endregion
        #region ITreeTableNode Members

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public  void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
        

        public abstract object GetValue(int nColumnIndex);

        public abstract void SetValue(int nColumnIndex, object value);
    }
}
