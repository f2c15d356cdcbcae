// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class ContextMenuClickEventArgs : EventArgs
    {
        public ContextMenuClickEventArgs(object ef, object treeViewSelectedNode)
        {
        }
        public TreeNode Parent { get; set; }

        public object Factory { get; set; }
    }
}
