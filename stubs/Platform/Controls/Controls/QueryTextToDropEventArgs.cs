// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class QueryTextToDropEventArgs : System.EventArgs
    {
        public QueryTextToDropEventArgs(object textToDrop, object offset)
        {
        }
        public object TextToDrop { get; set; }

        public object Offset { get; set; }
    }
}
