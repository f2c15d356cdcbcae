// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ContextMenuClickEventArgs : System.EventArgs
    {
        public ContextMenuClickEventArgs(object ef, object treeViewSelectedNode)
        {
        }
        public System.Windows.Forms.TreeNode Parent { get; set; }

        public object Factory { get; set; }
    }
}
