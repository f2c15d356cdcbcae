// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodeRenamedEventArgs : EventArgs
    {
        public SVNodeRenamedEventArgs(ISVNode node)
        {
            Node = node;
        }

        public ISVNode Node { get; private set; }
    }
}
