/*
 * Base for the read-only nodes of the diagnosis tree, keeping children in a plain list that sends
 * no model notifications. AddChild links each child back to this node; subclasses only supply
 * column values.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    abstract class DiagNodeBase : ITreeTableNode
    {
        List<DiagNodeBase> _children = new List<DiagNodeBase>();
        protected ITreeTableNode _parent;

        #region - ITreeTableNode Members

        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// Assigning a new list does not set Parent on its nodes; only AddChild does.
        /// </summary>
        public List<DiagNodeBase> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        /// <summary>
        /// The child is appended and then linked back to this node; a node added twice appears
        /// twice in the list.
        /// </summary>
        public void AddChild(DiagNodeBase node)
        {
            _children.Add(node);
            node.Parent = this;
        }

        #region ITreeTableNode Members

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Edits are discarded, in line with IsEditable returning false for every column.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion

        #region ITreeTableNode Members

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
            return -1;
        }

        #endregion

        #region ITreeTableNode Members


        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        #endregion

        #endregion

        #region ITreeTableNode Members

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        #endregion

        #region ITreeTableNode Members


        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion


    }
}
