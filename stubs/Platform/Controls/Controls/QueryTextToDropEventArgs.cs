// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class QueryTextToDropEventArgs : EventArgs
    {
        public QueryTextToDropEventArgs(object textToDrop, object offset)
        {
        }
        public object TextToDrop { get; set; }

        public object Offset { get; set; }
    }
}
