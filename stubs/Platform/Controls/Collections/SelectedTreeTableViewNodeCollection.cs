// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Controls.Collections
{
    /// <summary>
    /// The selected nodes of a TreeTableView, in the order they were selected. Adding or
    /// removing a node selects or deselects it in the view.
    /// </summary>
    public class SelectedTreeTableViewNodeCollection : TreeTableViewNodeCollection
    {
        private readonly TreeTableView _view;
        private readonly HashSet<TreeTableViewNode> _set = new HashSet<TreeTableViewNode>();

        internal SelectedTreeTableViewNodeCollection(TreeTableView view)
        {
            _view = view;
        }

        public override bool Contains(TreeTableViewNode node)
        {
            return node != null && _set.Contains(node);
        }

        public override void Insert(int index, TreeTableViewNode node)
        {
            _view.SetNodeSelected(node, true);
        }

        public override void RemoveAt(int index)
        {
            _view.SetNodeSelected(InnerList[index], false);
        }

        public override void Clear()
        {
            _view.DeselectAll();
        }

        internal bool Select(TreeTableViewNode node)
        {
            if (!_set.Add(node))
                return false;
            InnerList.Add(node);
            return true;
        }

        internal bool Deselect(TreeTableViewNode node)
        {
            if (!_set.Remove(node))
                return false;
            InnerList.Remove(node);
            return true;
        }

        internal void DeselectAll()
        {
            InnerList.Clear();
            _set.Clear();
        }
    }
}
