/*
 * Base for the hotkey diff tree nodes. Each node keeps the hotkeys content provider that built it
 * and exposes it through Provider. It also holds an ordered child list that only code in the same
 * assembly can append to or sort. Subclasses supply the display string and the flat equality test
 * used to pair nodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    abstract class DiffNodeBase: IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        #region Members and Constructor
        protected readonly HotkeysDiffContentProvider _provider;
        /// <summary>
        /// Children are kept in insertion order. ChildNodes hands out this same list, so callers
        /// see later additions and sorts.
        /// </summary>
        private readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
        protected DiffNodeBase(HotkeysDiffContentProvider provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }
        #endregion
        #region Internal inserting - SHALL NOT be public to external callers as this could
        // break the consistency if inserted into the middle
        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }
        #endregion  
        public IList<IDiffGenericNode> ChildNodes { get { return _children; } }
        public abstract bool EqualsFlat(IDiffGenericNode other);
        public virtual Icon Icon 
        { 
            get { return null; } 
        }

        public IDiffGenericContentProviderBase Provider { get{ return _provider; } }

        /// <summary>
        /// Sorts the children text representation
        /// </summary>
        /// <see cref="GetString"/>
        internal void SortChildrenByString()
        {
            // stable sorting is not required as children must always differ 
            // (do not insert nodes more than once)
            _children.Sort(delegate(IDiffGenericNode left, IDiffGenericNode right)
            {
                // Children are ordered by string.Compare on their GetString results, so any child
                // whose GetString throws cannot be sorted here.
                return string.Compare(left.GetString(), right.GetString());
            });
        }

        public abstract string GetString();
    }
}
