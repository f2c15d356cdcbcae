// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewCancelEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.Objects.TreeTableViewAction Action { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode Node { get; set; }

        public bool Cancel { get; set; }
    }
}
