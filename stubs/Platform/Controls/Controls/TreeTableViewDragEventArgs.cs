// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Raised when the user starts dragging a node with the mouse.</summary>
    public class TreeTableViewDragEventArgs : EventArgs
    {
        public TreeTableViewDragEventArgs(TreeTableViewNode node, MouseButtons button)
        {
            Node = node;
            Button = button;
        }

        public TreeTableViewNode Node { get; }

        public MouseButtons Button { get; }
    }
}
