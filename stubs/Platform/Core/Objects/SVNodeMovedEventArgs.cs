// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodeMovedEventArgs : EventArgs
    {
        public SVNodeMovedEventArgs(ISVNode node)
        {
            Node = node;
        }

        public ISVNode Node { get; private set; }
    }
}
