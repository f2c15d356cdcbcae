// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Raised around the edit of one cell; Value is the accepted value after the edit.</summary>
    public class TreeTableViewEditEventArgs : EventArgs
    {
        public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex, object value)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
            Value = value;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }

        public object Value { get; set; }

        public bool Cancel { get; set; }
    }
}
