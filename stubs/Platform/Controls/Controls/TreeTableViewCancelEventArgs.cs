// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableViewCancelEventArgs : EventArgs
    {
        public TreeTableViewAction Action { get; set; }

        public TreeTableViewNode Node { get; set; }

        public bool Cancel { get; set; }
    }
}
