// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Tells which node changed: the parent node (null for the sentinel), the index of the child in
    /// it, and the child.
    /// </summary>
    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(ITreeTableNode node, int nIndex, ITreeTableNode child)
        {
            Node = node;
            ChildIndex = nIndex;
            Child = child;
        }

        public ITreeTableNode Node { get; }

        public int ChildIndex { get; }

        public ITreeTableNode Child { get; }
    }
}
