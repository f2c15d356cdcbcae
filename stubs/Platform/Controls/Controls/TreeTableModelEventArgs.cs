// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(object node, int nColumnIndex, object node2)
        {
        }
        public object Child { get; set; }

        public int ChildIndex { get; set; }
    }
}
