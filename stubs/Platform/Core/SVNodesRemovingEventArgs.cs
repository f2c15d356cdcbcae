// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SVNodesRemovingEventArgs : System.EventArgs
    {
        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.ISVNode> SVNodesToDelete { get; set; }
    }
}
