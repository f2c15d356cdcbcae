// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewEditEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode Node { get; set; }

        public object Value { get; set; }

        public int ColumnIndex { get; set; }

        public bool Cancel { get; set; }
    }
}
