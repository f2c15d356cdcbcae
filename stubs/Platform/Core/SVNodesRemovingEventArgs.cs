// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class SVNodesRemovingEventArgs : EventArgs
    {
        public SVNodesRemovingEventArgs(IList<ISVNode> nodesToDelete)
        {
            SVNodesToDelete = nodesToDelete;
        }

        public IList<ISVNode> SVNodesToDelete { get; private set; }
    }
}
