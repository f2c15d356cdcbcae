// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewEventArgs : EventArgs
    {
        public TreeTableViewEventArgs(TreeTableViewNode node)
        {
            Node = node;
        }

        public TreeTableViewNode Node { get; }
    }
}
