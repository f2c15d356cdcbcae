// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewEditEventArgs : EventArgs
    {
        public TreeTableViewNode Node { get; set; }

        public object Value { get; set; }

        public int ColumnIndex { get; set; }

        public bool Cancel { get; set; }
    }
}
