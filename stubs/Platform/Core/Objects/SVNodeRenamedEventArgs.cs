// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodeRenamedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.Objects.ISVNode Node { get; set; }
    }
}
