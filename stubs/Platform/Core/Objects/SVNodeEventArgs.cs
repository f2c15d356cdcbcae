// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodeEventArgs : EventArgs
    {
        public SVNodeEventArgs(ISVNode node)
        {
            Node = node;
        }

        public ISVNode Node { get; private set; }
    }
}
