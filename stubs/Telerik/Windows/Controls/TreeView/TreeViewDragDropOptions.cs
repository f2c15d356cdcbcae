// Stand-in for Telerik.Windows.Controls.TreeView.TreeViewDragDropOptions (Telerik's tree view): the
// items of a tree view drag, its target and what the drop does.
using System.Collections.Generic;

namespace Telerik.Windows.Controls.TreeView
{
    public class TreeViewDragDropOptions
    {
        public const string Key = "TreeViewDragDropOptions";

        public IEnumerable<object> DraggedItems { get; set; }

        public RadTreeViewItem DropTargetItem { get; set; }

        public DropPosition DropPosition { get; set; }

        public DropAction DropAction { get; set; }

        public void UpdateDragVisual()
        {
        }
    }
}
