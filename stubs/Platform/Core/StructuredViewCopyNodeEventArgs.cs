// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class StructuredViewCopyNodeEventArgs : EventArgs
    {
        public StructuredViewCopyNodeEventArgs(ISVNode node)
        {
            SVNode = node;
        }

        public ISVNode SVNode { get; private set; }
    }
}
