// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodeModifiedEventArgs : EventArgs
    {
        public SVNodeModifiedEventArgs(ISVNode node)
        {
            Node = node;
        }

        public ISVNode Node { get; private set; }
    }
}
