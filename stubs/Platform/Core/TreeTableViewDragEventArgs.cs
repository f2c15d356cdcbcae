// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TreeTableViewDragEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode Node { get; set; }
    }
}
