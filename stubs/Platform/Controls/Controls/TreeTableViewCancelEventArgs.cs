// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.ComponentModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewCancelEventArgs : CancelEventArgs
    {
        public TreeTableViewCancelEventArgs(TreeTableViewNode node, bool bCancel, TreeTableViewAction action)
            : base(bCancel)
        {
            Node = node;
            Action = action;
        }

        public TreeTableViewNode Node { get; }

        public TreeTableViewAction Action { get; }
    }
}
