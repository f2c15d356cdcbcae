// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class TreeTableViewDragEventArgs : EventArgs
    {
        public TreeTableViewNode Node { get; set; }
    }
}
